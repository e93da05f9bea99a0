/*
 * Holds the parameters for reading an acquisition in a native parameter object reached through
 * core. Each managed input is mirrored into that object. A setter keeps the managed object in a
 * field and passes its inner native pointer, or null to clear it, to the matching native setter. A
 * getter returns the stored managed object and never reads the native side back. Every member
 * first checks core and throws ObjectDisposedException once Dispose has deleted the native object
 * and set core to null.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Interop;
using coreObj = Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
	/// <summary>
	/// The native object behind core is owned here and deleted on Dispose. The buffer, matrices,
	/// window and context given to setters are only referenced and never disposed by this class.
	/// </summary>
	public class AcquisitionReadParameters : IDisposable
	{
		/// <summary>
		/// Null means disposed; every member checks this before touching the native object.
		/// </summary>
		protected unsafe coreObj.AcquisitionReadParameters* core;

		/// <summary>
		/// These fields are the managed counterparts of the pointers set on core, kept so that
		/// getters return the same instances the caller set.
		/// </summary>
		private FrameBuffer frameBuffer;

		private IntMatrix2D peakFrame;

		private IntMatrix2D contrast;

		private IntMatrix2D mask;

		private IntMatrix2D dispersionRegion;

		private DataContext dataContext;

		private Window2D window;

		private ElementRes minimumElementRes;

		/// <summary>
		/// Deletes the native object at most once and nulls the pointer, so repeated Dispose calls
		/// do nothing.
		/// </summary>
		private unsafe void DestroyCore()
		{
			coreObj.AcquisitionReadParameters* ptr = this.core;
			if (ptr != null)
			{
				NativeMethods.Delete(ptr);
				this.core = null;
			}
		}

		private unsafe void FinalizeCore()
		{
			coreObj.AcquisitionReadParameters* ptr = this.core;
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

		/// <summary>
		/// The finalizer is suppressed because the native object has already been released.
		/// </summary>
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
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return this.frameBuffer;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				// The field is updated before the native call. Assigning null also clears the
				// frame buffer on the native side.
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
		/// PeakFrame, Contrast, Mask and DispersionRegion follow the same pattern: each matrix's
		/// GetInternalMat pointer goes to its own native setter.
		/// </summary>
		public unsafe IntMatrix2D PeakFrame
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return this.peakFrame;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				this.peakFrame = value;
				Core.IntMatrix2D* internalMat;
				if (value == null)
				{
					internalMat = null;
				}
				else
				{
					internalMat = value.GetInternalMat();
				}
				NativeMethods.SetPeakFrame(this.core, internalMat);
			}
		}

		public unsafe IntMatrix2D Contrast
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return this.contrast;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				this.contrast = value;
				Core.IntMatrix2D* internalMat;
				if (value == null)
				{
					internalMat = null;
				}
				else
				{
					internalMat = value.GetInternalMat();
				}
				NativeMethods.SetContrast(this.core, internalMat);
			}
		}

		public unsafe IntMatrix2D Mask
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return this.mask;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				this.mask = value;
				Core.IntMatrix2D* internalMat;
				if (value == null)
				{
					internalMat = null;
				}
				else
				{
					internalMat = value.GetInternalMat();
				}
				NativeMethods.SetMask(this.core, internalMat);
			}
		}

		public unsafe IntMatrix2D DispersionRegion
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return this.dispersionRegion;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				this.dispersionRegion = value;
				Core.IntMatrix2D* internalMat;
				if (value == null)
				{
					internalMat = null;
				}
				else
				{
					internalMat = value.GetInternalMat();
				}
				NativeMethods.SetDispersionRegion(this.core, internalMat);
			}
		}

		public unsafe ElementRes MinimumElementResolution
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return this.minimumElementRes;
			}
			set
			{
				// The pointer is read into a local once and reused for both the check and the
				// native call.
				coreObj.AcquisitionReadParameters* ptr = this.core;
				if (ptr == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				this.minimumElementRes = value;
				// Unlike the other setters, the value is handed over through a cast to the native
				// ElementRes type rather than as a pointer.
				NativeMethods.SetMinimumElementRes(ptr, (Core.ElementRes)value);
			}
		}

		public unsafe Window2D Window
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return this.window;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				// The window's GetInternalWindow2D pointer is passed on, or null to clear it.
				this.window = value;
				Core.Window2D* internalWindow;
				if (value == null)
				{
					internalWindow = null;
				}
				else
				{
					internalWindow = value.GetInternalWindow2D();
				}
				NativeMethods.SetWindow(this.core, internalWindow);
			}
		}

		public unsafe DataContext DataContext
		{
			get
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return this.dataContext;
			}
			set
			{
				if (this.core == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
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
		/// Raw native pointer for code that calls the native layer directly. It stays owned by this
		/// object and becomes invalid after Dispose.
		/// </summary>
		public unsafe coreObj.AcquisitionReadParameters* CoreObject
		{
			get
			{
				coreObj.AcquisitionReadParameters* ptr = this.core;
				if (ptr == null)
				{
					throw new ObjectDisposedException("AcquisitionReadParameters has already been disposed.");
				}
				return ptr;
			}
		}
	}
}
