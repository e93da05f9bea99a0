/*
 * Wraps a native peak value filter. It exposes the filter's minimum value bound as a pass-through
 * property and provides checked access to the native pointer.
 */
namespace Ellalin.Metrology.Analysis.Interop
{

	public partial class PeakValueFilter : PeakFilter
	{
		/// <summary>
		/// Every get and set calls the native peak_value_filter functions directly, and no value is
		/// cached on the managed side.
		/// </summary>
		unsafe public double MinimumValue
		{
			get
			{
				return global::Ellalin.Metrology.Analysis.Interop.NativeMethods.peak_value_filter_get_minimum_value(this.valueFilter);
			}
			set
			{
				global::Ellalin.Metrology.Analysis.Interop.NativeMethods.peak_value_filter_set_minimum_value(
					this.valueFilter, value);
			}
		}

		unsafe protected global::Ellalin.Metrology.Analysis.Core.PeakValueFilter *valueFilter;

		/// <summary>
		/// A null valueFilter field marks the object as disposed, so this throws
		/// ObjectDisposedException instead of returning null.
		/// </summary>
		unsafe public global::Ellalin.Metrology.Analysis.Core.PeakValueFilter *GetInternalValueFilter()
		{
			global::Ellalin.Metrology.Analysis.Core.PeakValueFilter *_cs__ret = this.valueFilter;
			if (_cs__ret == null)
			{
				throw new global::System.ObjectDisposedException("PeakValueFilter has already been disposed.");
			}
			return _cs__ret;
		}

		/// <summary>Dispose of the object.</summary>
		/// <param name="disposing">If true the object is disposed otherwise it is finalized.</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Disposal only forwards to the base class, and the finally block ensures
			// base.Dispose(true) runs on the disposing path.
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
