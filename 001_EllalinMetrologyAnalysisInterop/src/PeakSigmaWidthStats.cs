/*
 * Wraps native sigma-width peak statistics as a managed PeakStats and gives interop code access to
 * the typed native pointer.
 */
namespace Ellalin.Metrology.Analysis.Interop
{

	public partial class PeakSigmaWidthStats : PeakStats
	{

		unsafe protected global::Ellalin.Metrology.Analysis.Core.PeakSigmaWidthStats *stats;

		/// <summary>
		/// The disposal test looks at the inherited baseStats field. When that field is null,
		/// ObjectDisposedException is thrown; otherwise the typed stats pointer is returned.
		/// </summary>
		unsafe public global::Ellalin.Metrology.Analysis.Core.PeakSigmaWidthStats *GetInternalMinimumStats()
		{
			if (this.baseStats == null)
			{
				throw new global::System.ObjectDisposedException("PeakSigmaWidthStats has already been disposed.");
			}
			return this.stats;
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
