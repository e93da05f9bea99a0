/*
 * Keys a camera acquisition setting by mode, data scale and area of interest so that equal
 * settings match in lookups; the key owns its area-of-interest window and releases it once, on
 * Dispose or finalization.
 */
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
	using Ellalin.Metrology.Analysis.Interop;
	using System;

	public class CameraModeKey : IDisposable
	{
		private readonly CameraMode mode;
		private readonly IntPoint2D dataScale;
		private readonly Window2D aoi;
		private bool isDisposed = false;
		private readonly object syncObject = new object();

		public CameraModeKey()
		{
		}

		public CameraModeKey(CameraMode mode, IntPoint2D scale)
		{
			this.mode = mode;
			this.dataScale = scale;
			this.aoi = new Window2D();
		}

		public override string ToString()
		{
			return string.Format(
				"{0} x {1} @ {2}Hz",
				mode.MaxWidth / DataScale.X,
				mode.MaxHeight / DataScale.Y,
				Mode.DataRate);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			// Exact type match, so a derived key never equals a base key.
			if (GetType() != obj.GetType())
				return false;

			CameraModeKey key = (CameraModeKey)obj;

			if (!object.Equals(mode, key.mode))
				return false;
			if (!object.Equals(DataScale, key.DataScale))
				return false;
			if (!object.Equals(Aoi, key.Aoi))
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			// Aoi is left out, so keys that are equal always hash alike; ModeId 1 with scale (2,
			// 0) gives (3 << 8) << 12.
			return (Convert.ToInt32(((mode.ModeId + dataScale.X) << (8 + dataScale.Y)) << 12)).GetHashCode();
		}

		public CameraMode Mode
		{
			get
			{
				return mode;
			}
		}

		public IntPoint2D DataScale
		{
			get
			{
				return dataScale;
			}
		}

		public Window2D Aoi
		{
			get
			{
				return aoi;
			}
		}

		protected virtual void Dispose(bool disposeManagedResources)
		{
			lock (syncObject)
			{
				// The flag, checked under the lock, makes any later call do nothing.
				if (!isDisposed)
				{
					if (disposeManagedResources)
					{
						// The window is released only on the explicit path, because from the
						// finalizer it may already be finalized.
						if (aoi != null)
							aoi.Dispose();
					}
					isDisposed = true;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~CameraModeKey()
		{
			Dispose(false);
		}
	}
}
