/*
 * Drives a native sine/cosine averager over a series of same-sized double matrices and writes the
 * result into a single caller-supplied matrix. Use follows the same order as MatrixAverager:
 * Initialize, repeated ProcessMatrix, then Calculate. Reset starts a new series into the same
 * output. OneCycle sets the value that native code treats as one full cycle, and it is the only
 * member that checks in managed code for a released native pointer. Every other failure is found
 * by polling the native error flag after the call and rethrowing it as a managed exception.
 */
using System;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop {
    /// <summary>
    /// Use a sin/cos averaging scheme to avergage a number of Double unwrapped
    /// matricies.
    /// </summary>
    public unsafe partial class MatrixSinCosAverager : IDisposable {
        /// <summary>
        /// Native averager that holds the accumulated per-pixel state and the output buffer between
        /// calls.
        /// </summary>
        private Core.MatrixSinCosAverager* averager;

        /// <summary>
        /// Initailize the class with reference buffers to allow the same 2D matrix
        /// to be averaged repeatedly. No reference will be held to the average and
        /// standard deviation matricies.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        /// <param name="averageMatrix">Matrix to hold resulting average</param>
        public void Initialize(DoubleWindow2D averageMatrix) {
            // Only an average output is taken; unlike MatrixAverager there is no standard
            // deviation matrix to pass.
            NativeApi.MatrixSinCosAverager_Initialize(this.averager, NativeApi.ToInternalWindow2D(averageMatrix.GetInternalWin()));
            if (NativeApi.MatrixSinCosAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixSinCosAverager_get_error(this.averager));
            }
        }

        /// <summary>
        /// Reset the matrix averaging to start processing a new set of matricies.
        /// The input and output matricies remain in use.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        public void Reset() {
            // Clears the accumulated series while the output matrix from Initialize stays in
            // place.
            NativeApi.MatrixSinCosAverager_Reset(this.averager);
            if (NativeApi.MatrixSinCosAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixSinCosAverager_get_error(this.averager));
            }
        }

        /// <summary>
        /// Process a single 2D matrix. Counting occurs on a pixel by pixel basis. 1 input Windo2D must be the same size
        /// as the initalized Window2D.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        /// <param name="matrix">Matrix to process and add to the count.</param>
        public void ProcessMatrix(DoubleWindow2D matrix) {
            // Only a double overload exists here, so integer matrices cannot be fed into this
            // averager.
            NativeApi.MatrixSinCosAverager_ProcessMatrixDouble(this.averager, matrix.GetInternalWin());
            if (NativeApi.MatrixSinCosAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixSinCosAverager_get_error(this.averager));
            }
        }

        /// <summary>
        /// Calculate the average and standard deviation using the AverageMinimumValidPercent
        /// to thresehold the inputs. The result are put in the two matricies passed to
        /// Initialize(...).
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        public void Calculate() {
            // Writes the result into the matrix passed to Initialize; pixels are judged against
            // AverageMinimumValidPercent in the same way as in MatrixAverager.
            NativeApi.MatrixSinCosAverager_Calculate(this.averager);
            if (NativeApi.MatrixSinCosAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixSinCosAverager_get_error(this.averager));
            }
        }

        /// <summary>
        /// The number of matricies processed.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        public int AverageCount {
            get {
                // Read without an error poll; it counts matrices since the last Initialize or
                // Reset.
                return NativeApi.MatrixSinCosAverager_get_AverageCount(this.averager);
            }
        }

        /// <summary>
        /// Set/Get the minimum valid percent for averaging. This is a percentage of the number
        /// of matricies expected as a float.
        /// </summary>
        /// <exception cref="InvalidArgumentException">value outside of the [0..100] range.</exception>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        public float AverageMinimumValidPercent {
            get {
                return NativeApi.MatrixSinCosAverager_get_averageMinimumValidPct(this.averager);
            }
            set {
                // A value that native code rejects, such as one outside 0 to 100, is thrown from
                // the poll that follows.
                NativeApi.MatrixSinCosAverager_set_averageMinimumValidPct(this.averager, value);
                if (NativeApi.MatrixSinCosAverager_has_error(this.averager)) {
                    throw NativeUtil.CreateException(NativeApi.MatrixSinCosAverager_get_error(this.averager));
                }
            }
        }

        /// <summary>
        /// Process NoDataValue, these are coded to maintain byte stream sycronization with
        /// instruments.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        public bool ProcessNoDataValues {
            // One-byte bool marshalled as U1 to match the native flag.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return NativeApi.MatrixSinCosAverager_get_ProcessNoDataValues(this.averager);
            }
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                NativeApi.MatrixSinCosAverager_set_ProcessNoDataValues(this.averager, value);
                if (NativeApi.MatrixSinCosAverager_has_error(this.averager)) {
                    throw NativeUtil.CreateException(NativeApi.MatrixSinCosAverager_get_error(this.averager));
                }
            }
        }

        /// <summary>
        /// The value to detect a one cycle portion.
        /// </summary>
        public double OneCycle {
            get {
                // The field is copied into a local so the null check and the native call use the
                // same pointer value.
                Core.MatrixSinCosAverager* av = this.averager;
                if (av == null) {
                    throw new ObjectDisposedException("MatrixSinCosAverager has already been cleaned up");
                }
                return NativeApi.MatrixSinCosAverager_get_OneCycle(av);
            }
            set {
                Core.MatrixSinCosAverager* av = this.averager;
                if (av == null) {
                    throw new ObjectDisposedException("MatrixSinCosAverager has already been cleaned up.");
                }
                // Native code decides whether the cycle value is acceptable; a refusal is reported
                // through the error poll below.
                NativeApi.MatrixSinCosAverager_set_OneCycle(av, value);
                if (NativeApi.MatrixSinCosAverager_has_error(this.averager)) {
                    throw NativeUtil.CreateException(NativeApi.MatrixSinCosAverager_get_error(this.averager));
                }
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
