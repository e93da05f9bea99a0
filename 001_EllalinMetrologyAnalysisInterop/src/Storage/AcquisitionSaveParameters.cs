/*
 * Holds the parameters for saving an acquisition in a native object reached through core. It works
 * like the read parameters but takes IntWindow2D regions and has no window or element-resolution
 * settings. A setter stores the managed object and passes its GetInternalWin or similar inner
 * pointer, or null, to the native object. A getter returns the stored managed object. Every member
 * throws ObjectDisposedException once Dispose has deleted the native object and set core to null.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Interop;
using coreObj = Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
	/// <summary>
	/// Owns the native object behind core; the buffer, windows and context given to setters are
	/// only referenced and never disposed here.
	/// </summary>
	public class AcquisitionSaveParameters : IDisposable
	{
		/// <summary>
		/// Null means disposed; every member checks this first.
		/// </summary>
		protected unsafe coreObj.AcquisitionSaveParameters* core;

		private FrameBuffer frameBuffer;

		private IntWindow2D peakFrame;

		private IntWindow2D contrast;

		private IntWindow2D mask;

		private IntWindow2D dispersionRegion;

		private DataContext dataContext;

		/// <summary>
		/// Deletes the native object at most once and nulls the pointer, so a second Dispose does
		/// nothing.
		/// </summary>
		private unsafe void DestroyCore()
		{
			coreObj.AcquisitionSaveParameters* ptr = this.core;
			if (ptr != null)
			{
				NativeMethods.Delete(ptr);
				this.core = null;
			}
		}

		private unsafe void FinalizeCore()
		{
			coreObj.AcquisitionSaveParameters* ptr = this.core;
			if (ptr != null)
			{
				NativeMethods.Delete(ptr);
				this.core = null;
			}
		}

		/// <summary>
		/// Both paths delete the native object; disposing is true when called from Dispose().
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DestroyCore();
			}
			else
			{
				this.FinalizeCore();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public unsafe FrameBuffer FrameBuffer
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				return this.frameBuffer;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				// The managed reference is stored before the native call. Null clears the frame
				// buffer on the native side as well.
				this.frameBuffer = value;
				Core.FrameBuffer* internalFrameBuffer;
				if (value == null)
				{
					internalFrameBuffer = null;
				}
				else
				{
					internalFrameBuffer = value.InternalFrameBuffer;
				}
				NativeMethods.SetFrameBuffer(this.core, internalFrameBuffer);
			}
		}

		/// <summary>
		/// PeakFrame, Contrast, Mask and DispersionRegion each pass the window's GetInternalWin
		/// pointer to their own native setter.
		/// </summary>
		public unsafe IntWindow2D PeakFrame
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				return this.peakFrame;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				this.peakFrame = value;
				Core.IntWindow2D* internalWin;
				if (value == null)
				{
					internalWin = null;
				}
				else
				{
					internalWin = value.GetInternalWin();
				}
				NativeMethods.SetPeakFrame(this.core, internalWin);
			}
		}

		public unsafe IntWindow2D Contrast
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				return this.contrast;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				this.contrast = value;
				Core.IntWindow2D* internalWin;
				if (value == null)
				{
					internalWin = null;
				}
				else
				{
					internalWin = value.GetInternalWin();
				}
				NativeMethods.SetContrast(this.core, internalWin);
			}
		}

		public unsafe IntWindow2D Mask
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				return this.mask;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				this.mask = value;
				Core.IntWindow2D* internalWin;
				if (value == null)
				{
					internalWin = null;
				}
				else
				{
					internalWin = value.GetInternalWin();
				}
				NativeMethods.SetMask(this.core, internalWin);
			}
		}

		public unsafe IntWindow2D DispersionRegion
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				return this.dispersionRegion;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				this.dispersionRegion = value;
				Core.IntWindow2D* internalWin;
				if (value == null)
				{
					internalWin = null;
				}
				else
				{
					internalWin = value.GetInternalWin();
				}
				NativeMethods.SetDispersionRegion(this.core, internalWin);
			}
		}

		public unsafe DataContext DataContext
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				return this.dataContext;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				// The context's GetUnmanaged pointer is passed on, or null to clear it.
				this.dataContext = value;
				Core.DataContext* unmanaged;
				if (value == null)
				{
					unmanaged = null;
				}
				else
				{
					unmanaged = value.GetUnmanaged();
				}
				NativeMethods.SetDataContext(this.core, unmanaged);
			}
		}

		/// <summary>
		/// Raw native pointer for direct native calls. It stays owned by this object and must not
		/// be used after Dispose.
		/// </summary>
		public unsafe coreObj.AcquisitionSaveParameters* CoreObject
		{
			get
			{
				coreObj.AcquisitionSaveParameters* ptr = this.core;
				if (ptr == null)
				{
					throw new ObjectDisposedException("AcquisitionSaveParameters has already been disposed.");
				}
				return ptr;
			}
		}
	}
}
