/*
 * Wraps a native peak location filter. Its minimum and maximum location bounds are exposed as
 * properties that read and write the native object directly, and the native pointer is available
 * through a checked accessor.
 */
namespace Ellalin.Metrology.Analysis.Interop
{

	public partial class PeakLocationFilter : PeakFilter
	{
		/// <summary>
		/// Both get and set call the native peak_location_filter functions on each access. No
		/// managed copy is kept, so a read returns whatever bound the native filter currently
		/// holds.
		/// </summary>
		unsafe public double MinimumLocation
		{
			get
			{
				return global::Ellalin.Metrology.Analysis.Interop.NativeMethods.peak_location_filter_get_minimum_location(this.locationFilter);
			}
			set
			{
				global::Ellalin.Metrology.Analysis.Interop.NativeMethods.peak_location_filter_set_minimum_location(
					this.locationFilter, value);
			}
		}

		/// <summary>
		/// Works the same pass-through way as MinimumLocation, but for the upper bound, using the
		/// maximum-location native calls.
		/// </summary>
		unsafe public double MaximumLocation
		{
			get
			{
				return global::Ellalin.Metrology.Analysis.Interop.NativeMethods.peak_location_filter_get_maximum_location(this.locationFilter);
			}
			set
			{
				global::Ellalin.Metrology.Analysis.Interop.NativeMethods.peak_location_filter_set_maximum_location(
					this.locationFilter, value);
			}
		}

		unsafe protected global::Ellalin.Metrology.Analysis.Core.PeakLocationFilter *locationFilter;

		/// <summary>
		/// Throws ObjectDisposedException when the field is null, so callers never get a null
		/// native filter pointer.
		/// </summary>
		unsafe public global::Ellalin.Metrology.Analysis.Core.PeakLocationFilter *GetInternalLocationFilter()
		{
			global::Ellalin.Metrology.Analysis.Core.PeakLocationFilter *_cs__ret = this.locationFilter;
			if (_cs__ret == null)
			{
				throw new global::System.ObjectDisposedException("PeakLocationFilter has already been disposed.");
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
