/*
 * Wraps a native array peak finder in the managed PeakFinder hierarchy. It gives interop callers
 * checked access to the raw native pointer and passes disposal on to the base class.
 */
namespace Ellalin.Metrology.Analysis.Interop
{

	public partial class ArrayPeakFinder : PeakFinder
	{

		unsafe protected global::Ellalin.Metrology.Analysis.Core.ArrayPeakFinder *peakFinder;

		/// <summary>
		/// Returns the native pointer so it can be passed to native calls. A null field means the
		/// object has been disposed, so this throws ObjectDisposedException rather than handing out
		/// a null pointer.
		/// </summary>
		unsafe public global::Ellalin.Metrology.Analysis.Core.ArrayPeakFinder *GetInternalArrayPeakFinder()
		{
			global::Ellalin.Metrology.Analysis.Core.ArrayPeakFinder *_cs__ret = this.peakFinder;
			if (_cs__ret == null)
			{
				throw new global::System.ObjectDisposedException("ArrayPeakFinder has already been disposed.");
			}
			return _cs__ret;
		}

		/// <summary>Dispose of the object.</summary>
		/// <param name="disposing">If true the object is disposed otherwise it is finalized.</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					{}
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
	}

}
