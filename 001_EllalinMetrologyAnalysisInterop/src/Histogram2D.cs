/*
 * Wraps a native two-dimensional histogram that bins pairs of values, one from an X matrix and one
 * from a Y matrix, into a caller-supplied integer result matrix. Callers set the limits and bin
 * counts, call Calculate, and then read back bin widths and count summaries. Those values are
 * fetched from the native object on every access rather than stored in managed code. Each call
 * that can fail polls the native error flag straight afterwards and throws the converted error, so
 * a failed step stops the sequence before stale results are read.
 */
using System;
using System.Linq;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop {
    /// <summary>
    /// Wraps the C++ Histogram2D class creating a two dimensional histogram. Two
    /// 2D matricies are required the first holds the X data and the second the Y
    /// data. After the call to Calculate(...) the dimensions of the resulting
    /// histogram are available in NumberBinx, NumberBinsY.
    /// </summary>
    public unsafe partial class Histogram2D : IDisposable {
        /// <summary>
        /// Native 2D histogram owned by this wrapper; every member passes it straight to native
        /// code.
        /// </summary>
        protected Core.Histogram2D* histogram;

        /// <summary>
        /// Converts a set native error flag into a managed exception; call it only directly after a
        /// native call so the error matches that call.
        /// </summary>
        private void CheckError() {
            if (NativeApi.Histogram2D_has_error(histogram)) {
                throw NativeUtil.CreateException(NativeApi.Histogram2D_get_error(histogram));
            }
        }

        /// <summary>
        /// Calculate a 2D histogram from two other mesurement matricies.
        /// </summary>
        /// <param name="dataX">The X matrix to use in calculating the histogram.</param>
        /// <param name="dataY">The Y matrix to use in calculating the histogram.</param>
        /// <exception cref="ObjectDisposedException">Histogram2D has already been disposed.</exception>
        public void Calculate(DoubleWindow2D dataX, DoubleWindow2D dataY, IntWindow2D results) {
            // The three windows are handed over as native handles, and results is filled in place
            // rather than returned. dataX and dataY give the coordinates of each pair, and the
            // counts land in results. A null argument throws in managed code when GetInternalWin
            // is called, before native code runs.
            NativeApi.Histogram2D_CalcDouble(histogram, dataX.GetInternalWin(), dataY.GetInternalWin(), results.GetInternalWin());
            if (NativeApi.Histogram2D_has_error(histogram)) {
                throw NativeUtil.CreateException(NativeApi.Histogram2D_get_error(histogram));
            }
        }

        /// <summary>
        /// Lower limit of the X histogram
        /// </summary>
        public double LowerLimitX {
            get {
                // Read live from native code, so it reflects the most recent SetLimits or whatever
                // native code chose during Calculate.
                return NativeApi.Histogram2D_get_lowLimitX(histogram);
            }
        }

        /// <summary>
        /// Upper limit of the X histogram.
        /// </summary>
        public double UpperLimitX {
            get {
                return NativeApi.Histogram2D_get_highLimitX(histogram);
            }
        }

        /// <summary>
        /// Lower limit of the Y histogram
        /// </summary>
        public double LowerLimitY {
            get {
                return NativeApi.Histogram2D_get_lowLimitY(histogram);
            }
        }

        /// <summary>
        /// Upper limit of the Y histogram.
        /// </summary>
        public double UpperLimitY {
            get {
                return NativeApi.Histogram2D_get_highLimitY(histogram);
            }
        }

        /// <summary>
        /// Set the limits for both X and Y histogram at the same time.
        /// </summary>
        /// <param name="lowLimitX">the lower limit for the X axis.</param>
        /// <param name="highLimitX">the upper limit for the X axis.</param>
        /// <param name="lowLimitY">the lower limit for the Y axis.</param>
        /// <param name="highLimitY">the upper limit for the Y axis.</param>
        public void SetLimits(double lowLimitX, double highLimitX, double lowLimitY, double highLimitY) {
            // All four limits are passed in one call so X and Y change together. Unlike
            // Histogram.Limits, no managed check of their order is made here, so ordering is left
            // to native code and its error flag.
            NativeApi.Histogram2D_SetLimits(histogram, lowLimitX, highLimitX, lowLimitY, highLimitY);
            if (NativeApi.Histogram2D_has_error(histogram)) {
                throw NativeUtil.CreateException(NativeApi.Histogram2D_get_error(histogram));
            }
        }

        /// <summary>
        /// Allow Calculate for a matrix to utilize multiple threads - default is false.
        /// </summary>
        public bool AllowMultipleThreads {
            // The native flag is a one-byte bool, hence the U1 marshalling on both accessors.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return NativeApi.Histogram2D_get_AllowMultipleThreads(histogram);
            }
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                NativeApi.Histogram2D_set_AllowMultipleThreads(histogram, value);
            }
        }

        /// <summary>
        /// Get and set the Number of Bins to divide the range by in the X direction.
        /// </summary>
        public int NumberBinsX {
            get {
                return NativeApi.Histogram2D_get_NumberBinsX(histogram);
            }
            set {
                // A count that native code rejects sets its error flag and throws here,
                // immediately after the set.
                NativeApi.Histogram2D_set_NumberBinsX(histogram, value);
                if (NativeApi.Histogram2D_has_error(histogram)) {
                    throw NativeUtil.CreateException(NativeApi.Histogram2D_get_error(histogram));
                }
            }
        }

        /// <summary>
        /// Get and set the Number of Bins to divide the range by in the Y direction.
        /// </summary>
        public int NumberBinsY {
            get {
                return NativeApi.Histogram2D_get_NumberBinsY(histogram);
            }
            set {
                // Same pattern as NumberBinsX, applied to the Y axis.
                NativeApi.Histogram2D_set_NumberBinsY(histogram, value);
                if (NativeApi.Histogram2D_has_error(histogram)) {
                    throw NativeUtil.CreateException(NativeApi.Histogram2D_get_error(histogram));
                }
            }
        }

        /// <summary>
        /// Get the bin width computed for the X histogram axis.
        /// </summary>
        public double BinWidthX {
            get {
                // There is no setter; the width is computed for the X axis by native code from its
                // limits and bin count.
                return NativeApi.Histogram2D_get_BinWidthX(histogram);
            }
        }

        /// <summary>
        /// Get the bin width computed for the Y histogram axis.
        /// </summary>
        public double BinWidthY {
            get {
                // Read-only counterpart for the Y axis, also computed natively.
                return NativeApi.Histogram2D_get_BinWidthY(histogram);
            }
        }

        /// <summary>
        /// Get the maximum count any one bin in the resulting histogram.
        /// </summary>
        public int MaxCount {
            get {
                // The summary properties below do not poll the error flag, so they report whatever
                // the last successful Calculate left in the native object.
                return NativeApi.Histogram2D_get_MaxCount(histogram);
            }
        }

        /// <summary>
        /// Get the minimum count any one bin in the resulting histogram.
        /// </summary>
        public int MinCount {
            get {
                return NativeApi.Histogram2D_get_MinCount(histogram);
            }
        }

        /// <summary>
        /// Get the total number of counts in the resulting histogram.
        /// </summary>
        public int TotalCount {
            get {
                // Sum over every bin; a pair that native code places outside the limits does not
                // show up here if native code drops it.
                return NativeApi.Histogram2D_get_totalCounts(histogram);
            }
        }

        /// <summary>
        /// Runs the disposing branch of Dispose(bool) and suppresses finalization.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
