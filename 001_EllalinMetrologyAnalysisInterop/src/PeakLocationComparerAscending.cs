/*
 * Wraps a native ascending peak-location comparer as a managed PeakComparer and gives interop code
 * checked access to its native pointer.
 */
namespace Ellalin.Metrology.Analysis.Interop
{

	public partial class PeakLocationComparerAscending : PeakComparer
	{

		unsafe protected global::Ellalin.Metrology.Analysis.Core.PeakLocationComparerAscending *locationComparer;

		/// <summary>
		/// Returns the locationComparer field. A null field counts as disposed and raises
		/// ObjectDisposedException, so native code never receives a null comparer.
		/// </summary>
		unsafe public global::Ellalin.Metrology.Analysis.Core.PeakLocationComparerAscending *GetInternalValueComparer()
		{
			global::Ellalin.Metrology.Analysis.Core.PeakLocationComparerAscending *_cs__ret = this.locationComparer;
			if (_cs__ret == null)
			{
				throw new global::System.ObjectDisposedException("PeakLocationComparerAscending has already been disposed.");
			}
			return _cs__ret;
		}

		/// <summary>Dispose of the object.</summary>
		/// <param name="disposing">If true the object is disposed otherwise it is finalized.</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// When disposing, base.Dispose(true) sits in a finally block so it runs even if the
			// try body throws. Finalization calls base.Dispose(false) directly.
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
