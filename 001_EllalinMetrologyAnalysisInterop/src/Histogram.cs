/*
 * Wraps a native one-dimensional histogram that is reached through a raw pointer. Every property
 * read goes straight to the native object, so no bin, limit or count is cached in managed code.
 * Range changes come through the three Limits overloads, NumberBins or BinWidth. The Limits
 * overloads check their arguments in managed code first, then call native code. Calls that can
 * fail then poll the native error flag and turn any reported error into a managed exception.
 * Filter attaches a cell filter that later Calculate calls on 2D matrices use.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Interop.Filtering;

namespace Ellalin.Metrology.Analysis.Interop {
    public unsafe partial class Histogram : IDisposable {
        /// <summary>
        /// Native histogram that every member reads and writes directly; after disposal the members
        /// still pass this pointer on, so the Dispose(bool) path decides what later calls see.
        /// </summary>
        protected Core.Histogram* histogram;
        /// <summary>
        /// Unit manager that UnitMngr returns as-is; callers get this same instance, not a copy.
        /// </summary>
        protected UnitManager zUnitMan;

        /// <summary>
        /// Polls the native error flag and converts a set flag into a managed exception through
        /// NativeUtil.CreateException; it must run right after the native call it checks so the
        /// error is tied to that call.
        /// </summary>
        private void CheckError() {
            if (NativeApi.Histogram_has_error(histogram)) {
                throw NativeUtil.CreateException(NativeApi.Histogram_get_error(histogram));
            }
        }

		/// <summary>
		/// Unit mangeer for the result.
		/// </summary>
		public UnitManager UnitMngr {
			// Plain field read with no native call, so it cannot throw.
			get {
				return zUnitMan;
			}
		}

        /// <summary>
        /// Lower limit of the histogram
        /// </summary>
        public double LowerLimit {
            get {
                return NativeApi.Histogram_get_lower_limit(histogram);
            }
        }

        /// <summary>
        /// Upper limit of the histogram.
        /// </summary>
        public double UpperLimit {
            get {
                return NativeApi.Histogram_get_upper_limit(histogram);
            }
        }

        /// <summary>
        /// Set a new range for the histogram by specifying the lower, upper
        /// limits and the bin width. Note the bins will be recalculated
        /// so this call is expensive. Also the statistics on Min and Max
        /// will be reset to empty.
        /// </summary>
        /// <param name="lowerLimit">lower bound of the resulting histogram</param>
        /// <param name="highLimit">upper bound of the resulting histogram</param>
        /// <param name="delta">bin width of the results of histogram</param>
        /// <exception cref="ArgumentException">delta &lt;= 0 or lowerLimit >= highLimit</exception>
        public void Limits(double lowerLimit, double highLimit, double delta) {
            // Checked in managed code so a zero or negative width never reaches the bin
            // computation; for example Limits(0, 10, 0.0) throws here and the native call never
            // runs.
            if (delta <=0) {
                throw new ArgumentException(String.Format("Histrogram: delta <= 0 {0} <= 0", delta));
            }

            // Equal limits are rejected as well: Limits(5, 5, 1.0) throws because the range would
            // be empty.
            if (lowerLimit >= highLimit) {
                throw new ArgumentException(string.Format("Histrogram: lower>= high {0} >= {1}", lowerLimit, highLimit));
            }
            // Native code rebuilds the bins from the range and width; for example 0 to 10 with
            // delta 0.5 spans 20 widths. Any failure it flags is thrown by CheckError on the next
            // line.
            NativeApi.Histogram_SetLimitsDelta(histogram, lowerLimit, highLimit, delta);
            CheckError();
        }

        /// <summary>
        /// Set a new range for the histogram by specifying the lower, upper
        /// limits and the number of histogram bins. Note the bins will be
        /// recalculated so this call is expensive. Also the statistics on
        /// Min and Max will be reset to empty.
        /// </summary>
        /// <param name="lowerLimit">lower bound of the resulting histogram</param>
        /// <param name="highLimit">upper bound of the resulting histogram</param>
        /// <param name="bins">number bins in the results of histogram</param>
        /// <exception cref="ArgumentException">bins &lt;= 0 or lowerLimit >= highLimit</exception>
        public void Limits(double lowerLimit, double highLimit, int bins) {
            // Zero is refused here even though NumberBins accepts zero to mean automatic, so this
            // overload always needs an explicit count of at least one.
            if (bins <= 0) {
                throw new ArgumentException(String.Format("Histrogram: bins <= 0 {0} <= 0", bins));
            }

            if (lowerLimit >= highLimit) {
                throw new ArgumentException(string.Format("Histrogram: lower>= high {0} >= {1}", lowerLimit, highLimit));
            }
            // Native code derives the bin width from the range and the count; for example 0 to 10
            // in 4 bins spans 10 / 4 = 2.5 per bin.
            NativeApi.Histogram_SetLimitsBins(histogram, lowerLimit, highLimit, bins);
            CheckError();
        }

        /// <summary>
        /// Set a new range for the histogram by specifying the lower, upper
        /// limits The number of bins given by the NumberBins property will be
        /// recalculated so this call is expensive. Also the statistics on Min
        /// and Max will be reset to empty.
        /// </summary>
        /// <param name="lowerLimit">lower bound of the resulting histogram</param>
        /// <param name="highLimit">upper bound of the resulting histogram</param>
		/// <exception cref="ArgumentException">lowerLimit >= highLimit</exception>
        public void Limits(double lowerLimit, double highLimit) {
			// Only the order of the limits is checked; the bin count stays at the current
			// NumberBins value and native code recomputes the bins from it.
			if (lowerLimit >= highLimit) {
				throw new ArgumentException(string.Format("Histrogram: lower>= high {0} >= {1}", lowerLimit, highLimit));
			}
			NativeApi.Histogram_SetLimits(histogram, lowerLimit, highLimit);
            // Same poll as CheckError, written out inline.
            if (NativeApi.Histogram_has_error(histogram)) {
                throw NativeUtil.CreateException(NativeApi.Histogram_get_error(histogram));
            } 
        }


        /// <summary>
        /// Reset the bins to zero. This keeps the
        /// current limits, number of bins, plus, min
        /// and max.
        /// </summary>
        public void Reset() {
            // No error poll follows, so this call never throws from managed code; limits, bin
            // count and min/max stay as they were.
            NativeApi.Histogram_ResetCounts(histogram);
        }

        /// <summary>
        /// Allow Calculate for a matrix to utilize multiple threads - default is false.
        /// </summary>
		public bool AllowMultipleThreads {
            // The native flag is a one-byte bool, so both accessors marshal it as U1.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get {
				return NativeApi.Histogram_get_AllowMultipleThreads(histogram);
			}
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                NativeApi.Histogram_set_AllowMultipleThreads(histogram, value);
            }
        }

        /// <summary>
        /// Get and set the Number of Bins to divide the range by. Note if the number of bins is zero
        /// The bins will be automatically calculated when matricies are processed based on adding 4 bins
        /// above the max and min range of the data.
        /// </summary>
        public int NumberBins {
            get {
                return NativeApi.Histogram_get_NumberBins(histogram);
            }
            set {
                // Zero hands the choice of bin count to native code at calculation time; a value
                // that native code rejects sets the error flag and throws on the next line.
                NativeApi.Histogram_set_NumberBins(histogram, value);
                if (NativeApi.Histogram_has_error(histogram)) {
                    throw NativeUtil.CreateException(NativeApi.Histogram_get_error(histogram));
                } 
            }
        }

        /// <summary>
        /// Get the maximum count any one bin has.
        /// </summary>
        public int MaxCount {
            get {
                // Read with no error poll, like the other count summaries; the value reflects the
                // last calculation native code ran.
                return NativeApi.Histogram_get_MaxCount(histogram);
            }
        }

        /// <summary>
        /// Get the minimum count any one bin has.
        /// </summary>
        public int MinCount {
            get {
                return NativeApi.Histogram_get_MinCount(histogram);
            }
        }

        /// <summary>
        /// Get and set the BinWidth of the histogram. If this width is too small
        /// to cover the range of values xx will be thrown because it will also
        /// reset the limits bigger than the range of values. You need to set NumberBins
        /// first to zero to expend the NumberBins to cover LowerLimit and UpperLimit.
        /// </summary>
        public double BinWidth {
            get {
                return NativeApi.Histogram_get_BinWidth(histogram);
            }
            set {
                // Native code may also move the limits to fit the new width; a width it refuses is
                // reported only through the poll right after the set.
                NativeApi.Histogram_set_BinWidth(histogram, value);
                if (NativeApi.Histogram_has_error(histogram)) {
                    throw NativeUtil.CreateException(NativeApi.Histogram_get_error(histogram));
                } 
            }
        }

		/// <summary>
		/// Sum of all the bins in the Histogram.
		/// </summary>
		public int TotalCount {
			get {
				// Counts summed over all bins by native code; after Reset it reflects the zeroed
				// bins.
				return NativeApi.Histogram_get_totalCount(histogram);
			}
		}

        /// <summary>
        /// Filter out an subsequent histogram calaculated using Calculate(...) on
        /// 2D matricies.
        /// </summary>
        /// <param name="filt">Filter matrix used to pick cells to process.</param>
        /// <exception cref="ObjectDisposedException">Filter has already been disposed.</exception>
        public void Filter(ArrayFilterBase filt) {
            // filt is dereferenced before the native call, so a null filter throws in managed code
            // and never reaches native code.
            NativeApi.Histogram_Filter(histogram, filt.GetInternalFilterBase());
            if (NativeApi.Histogram_has_error(histogram)) {
                throw NativeUtil.CreateException(NativeApi.Histogram_get_error(histogram));
            }
        }

        /// <summary>
        /// Runs the disposing branch of Dispose(bool) and then tells the garbage collector that no
        /// finalizer needs to run for this object.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
