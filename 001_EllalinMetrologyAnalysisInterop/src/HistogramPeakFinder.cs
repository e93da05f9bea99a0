/*
 * Wraps a native histogram peak finder and turns errors recorded in its native error state into
 * managed exceptions.
 */
namespace Ellalin.Metrology.Analysis.Interop
{

	public partial class HistogramPeakFinder : PeakFinder
	{

		unsafe protected global::Ellalin.Metrology.Analysis.Core.HistogramPeakFinder *peakFinder;

		/// <summary>
		/// Casts the typed field to the core PeakFinder pointer to reach the shared error state. If
		/// ellalin_error_state_check_error reports an error, this throws the exception that
		/// CreateFromErrorState builds from that same state. Otherwise it returns without effect.
		/// </summary>
		unsafe protected void CheckError()
		{
			if (global::Ellalin.Metrology.Analysis.Interop.NativeMethods.ellalin_error_state_check_error(
				global::Ellalin.Metrology.Analysis.Interop.NativeMethods.EllalinErrorState((global::Ellalin.Metrology.Analysis.Core.PeakFinder *)this.peakFinder)))
			{
				throw global::Ellalin.Metrology.Analysis.Interop.NativeMethods.CreateFromErrorState(
					global::Ellalin.Metrology.Analysis.Interop.NativeMethods.EllalinErrorState((global::Ellalin.Metrology.Analysis.Core.PeakFinder *)this.peakFinder));
			}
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
