/*
 * Accumulates a series of same-sized matrices pixel by pixel in a native averager and writes the
 * mean, and optionally the standard deviation, into matrices the caller supplies. The required
 * order is Initialize with the output matrices, then any number of ProcessMatrix calls, then
 * Calculate. Reset clears the running totals so that a new series can go into the same outputs.
 * AverageMinimumValidPercent decides, per pixel, how many valid inputs are needed. Every mutating
 * native call is followed by a poll of the native error flag, which becomes a managed exception.
 */
using System;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop {
    /// <summary>
    /// Average 2D matricies of the same size together. Processing different sized matricies
    /// will result in an exception being thrown. The members will all throw NativeCallException
    /// if there is an underlying error in the native API.
    /// </summary>
    public unsafe partial class MatrixAverager : IDisposable {
        /// <summary>
        /// Native averager that holds the running per-pixel totals and the output buffers between
        /// calls.
        /// </summary>
        private Core.MatrixAverager* averager;

        /// <summary>
        /// Initailize the class with reference buffers to allow the same 2D matrix
        /// to be averaged repeatedly. No reference will be held to the average and
        /// standard deviation matricies.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        /// <param name="averageMatrix">Matrix to hold resulting average</param>
        /// <param name="standardDeviationMatrix">Matrix to hold the standard deviation as it passes out.</param>
        public void Initialize(DoubleWindow2D averageMatrix, DoubleWindow2D standardDeviationMatrix) {
            // Starts as a null pointer, so when no deviation matrix is supplied native code
            // receives the same null the one-argument overload passes.
            InternalWindow2D* stdMat = null;

            // ReferenceEquals bypasses any overloaded equality on the window type, so only a real
            // null reference counts as absent.
            if (!ReferenceEquals(standardDeviationMatrix, null)) {
                stdMat = NativeApi.ToInternalWindow2D(standardDeviationMatrix.GetInternalWin());
            }

            // averageMatrix is not null-checked; a null reference throws when GetInternalWin is
            // called on it, before native code runs.
            NativeApi.MatrixAverager_Initialize(this.averager, NativeApi.ToInternalWindow2D(averageMatrix.GetInternalWin()), stdMat);
            if (NativeApi.MatrixAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixAverager_get_error(this.averager));
            }
        }
        
        /// <summary>
        /// Initailize the class with a reference to hold the output 2D average matrix. No standard deviation
        /// will be generated.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        /// <param name="averageMatrix">Matrix to hold resulting average</param>
        public void Initialize(DoubleWindow2D averageMatrix) {
            // Equivalent to calling the two-argument overload with a null standardDeviationMatrix.
            NativeApi.MatrixAverager_Initialize(this.averager, NativeApi.ToInternalWindow2D(averageMatrix.GetInternalWin()), null);
            if (NativeApi.MatrixAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixAverager_get_error(this.averager));
            }
        }

        /// <summary>
        /// Reset the matrix averaging to start processing a new set of matricies.
        /// The input and output matricies remain in use.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        public void Reset() {
            // Clears the accumulated series but keeps the matrices given to Initialize as the
            // outputs.
            NativeApi.MatrixAverager_Reset(this.averager);
            if (NativeApi.MatrixAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixAverager_get_error(this.averager));
            }
        }

        /// <summary>
        /// Process a single 2D matrix. Counting occurs on a pixel by pixel basis. 1 input Windo2D must be the same size
        /// as the initalized Window2D.
        /// </summary>
        /// <exception cref="NativeCallException">Error in the native API.</exception>
        /// <exception cref="ObjectDisposedException">MatrixAverager has already been cleaned up.</exception>
        /// <param name="matrix">Matrix to process and add to the count.</param>
        public void ProcessMatrix(IntWindow2D matrix) {
            // Adds this matrix to the running per-pixel totals. If its size differs from the
            // initialised windows, native code reports the mismatch and the poll throws it here.
            NativeApi.MatrixAverager_ProcessMatrixInt(this.averager, matrix.GetInternalWin());
            if (NativeApi.MatrixAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixAverager_get_error(this.averager));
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
            // Double form of the same accumulation step, into the same running totals.
            NativeApi.MatrixAverager_ProcessMatrixDouble(this.averager, matrix.GetInternalWin());
            if (NativeApi.MatrixAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixAverager_get_error(this.averager));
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
            // Per-pixel threshold example: with AverageMinimumValidPercent at 50 and 10 matrices
            // processed, a pixel valid in only 4 inputs has 40 percent and falls short of the
            // threshold.
            NativeApi.MatrixAverager_Calculate(this.averager);
            if (NativeApi.MatrixAverager_has_error(this.averager)) {
                throw NativeUtil.CreateException(NativeApi.MatrixAverager_get_error(this.averager));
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
				return NativeApi.MatrixAverager_get_AverageCount(this.averager);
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
				return NativeApi.MatrixAverager_get_averageMinimumValidPct(this.averager);
			}
			set {
				// Native code validates the 0 to 100 range; a value such as 150 sets the error
				// flag, which is thrown on the next line.
				NativeApi.MatrixAverager_set_averageMinimumValidPct(this.averager, value);
                if (NativeApi.MatrixAverager_has_error(this.averager)) {
                    throw NativeUtil.CreateException(NativeApi.MatrixAverager_get_error(this.averager));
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
            // The native flag is a one-byte bool, marshalled as U1 in both directions.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return NativeApi.MatrixAverager_get_ProcessNoDataValues(this.averager);
            }
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                NativeApi.MatrixAverager_set_ProcessNoDataValues(this.averager, value);
                if (NativeApi.MatrixAverager_has_error(this.averager)) {
                    throw NativeUtil.CreateException(NativeApi.MatrixAverager_get_error(this.averager));
                }
            }
        }

        /// <summary>
        /// Determine if standard devicatio cauclations are turned on.
        /// </summary>
        public bool IsStandardDeviationCalculated {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get {
				// Read-only; the only shown way to ask for deviations is to pass a non-null
				// standardDeviationMatrix to Initialize.
				return NativeApi.MatrixAverager_get_IsStandardDeviationCalculated(this.averager);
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
