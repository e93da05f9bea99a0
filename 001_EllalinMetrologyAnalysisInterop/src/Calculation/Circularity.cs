/*
 * Wraps four native circle-fit calculators from the core library in managed classes derived from
 * CircleFitBase, each holding a raw pointer to its native counterpart in a protected circleFitter
 * field. Callers reach the native object through InternalCircleFitter, which treats a null pointer
 * as disposed and throws ObjectDisposedException. Properties such as Flatness and RegionIsVoid
 * pass that pointer straight to Module1 functions, and each Dispose override hands its disposing
 * flag on to the base class.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Core.Calculation;
namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
	public partial class Circularity : CircleFitBase
	{
		
		/// <summary>
		/// Native object this wrapper works on; InternalCircleFitter reads a null value here as
		/// meaning the instance has been disposed.
		/// </summary>
		protected unsafe global::Ellalin.Metrology.Analysis.Core.Calculation.Circularity* circleFitter;
		
		/// <summary>
		/// Reads the field directly rather than through InternalCircleFitter, so the pointer goes
		/// to Module1.fwz without the null check.
		/// </summary>
		public unsafe double Flatness => Module1.fwz(circleFitter);
		
		public unsafe global::Ellalin.Metrology.Analysis.Core.Calculation.Circularity* InternalCircleFitter
		{
			get
			{
				// Copies the field once so the null check and the returned value see the same
				// pointer.
				global::Ellalin.Metrology.Analysis.Core.Calculation.Circularity* ptr = circleFitter;
				if (ptr == null)
				{
					throw new ObjectDisposedException("Circlularity has already been disposed.");
				}
				return ptr;
			}
		}
		
		/// <summary>
		/// Lets the method observe corrupted-state exceptions on the .NET Framework. The base call
		/// sits in a finally so it runs even if the try body throws, and each branch passes on the
		/// same flag it received.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		
		private void ReleaseManagedResources()
		{
		}
		
		private void ReleaseNativeResources()
		{
		}
	}
	
	public partial class MaximumEnclosedCircle : CircleFitBase
	{
		
		protected unsafe global::Ellalin.Metrology.Analysis.Core.Calculation.MaximumEnclosedCircle* circleFitter;
		
		public unsafe global::Ellalin.Metrology.Analysis.Core.Calculation.MaximumEnclosedCircle* InternalCircleFitter
		{
			get
			{
				global::Ellalin.Metrology.Analysis.Core.Calculation.MaximumEnclosedCircle* ptr = circleFitter;
				if (ptr == null)
				{
					throw new ObjectDisposedException("MaximumEnclosedCircle has already been disposed.");
				}
				return ptr;
			}
		}
		
		public unsafe bool RegionIsVoid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Casts to the core CircleFitBase pointer because Module1.enp and Module1.eno take
				// that type. The field is used here without the null check.
				return Module1.enp((global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase*)circleFitter);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.eno((global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase*)circleFitter, value);
			}
		}
		
		[HandleProcessCorruptedStateExceptions]
		protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		
		private void ReleaseManagedResources()
		{
		}
		
		private void ReleaseNativeResources()
		{
		}
	}
	
	public partial class MinimumEnclosingCircleRegion : CircleFitBase
	{
		
		protected unsafe global::Ellalin.Metrology.Analysis.Core.Calculation.MinimumEnclosingCircleRegion* circleFitter;
		
		public unsafe global::Ellalin.Metrology.Analysis.Core.Calculation.MinimumEnclosingCircleRegion* InternalCircleFitter
		{
			get
			{
				global::Ellalin.Metrology.Analysis.Core.Calculation.MinimumEnclosingCircleRegion* ptr = circleFitter;
				if (ptr == null)
				{
					throw new ObjectDisposedException("MinimumEnclosingCircleRegion has already been disposed.");
				}
				return ptr;
			}
		}
		
		public unsafe bool RegionIsVoid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.enp((global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase*)circleFitter);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.eno((global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase*)circleFitter, value);
			}
		}
		
		/// <summary>
		/// Forwards disposal the same way as the other wrappers: base.Dispose receives the caller's
		/// flag from inside a finally.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		
		private void ReleaseManagedResources()
		{
		}
		
		private void ReleaseNativeResources()
		{
		}
	}
	
	public partial class MinimumEnclosingCircleData : CircleFitBase
	{
		
		protected unsafe global::Ellalin.Metrology.Analysis.Core.Calculation.MinimumEnclosingCircleData* circleFitter;
		
		public unsafe global::Ellalin.Metrology.Analysis.Core.Calculation.MinimumEnclosingCircleData* InternalCircleFitter
		{
			get
			{
				// As in the other wrappers, a null pointer here means the object has been
				// disposed.
				global::Ellalin.Metrology.Analysis.Core.Calculation.MinimumEnclosingCircleData* ptr = circleFitter;
				if (ptr == null)
				{
					throw new ObjectDisposedException("MinimumEnclosingCircleData has already been disposed.");
				}
				return ptr;
			}
		}
		
		[HandleProcessCorruptedStateExceptions]
		protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		
		private void ReleaseManagedResources()
		{
		}
		
		private void ReleaseNativeResources()
		{
		}
	}
}
