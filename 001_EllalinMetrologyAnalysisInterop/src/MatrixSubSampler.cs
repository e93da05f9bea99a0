/*
 * Reduces a 2D matrix into a smaller result matrix through a native sub-sampler, either skipping
 * data or binning blocks, as SamplingMode selects. SampleScale sets the block edge.
 * MinimumValidPercent sets the share of valid cells a block needs for its result cell to be valid.
 * Both of these setters poll the native error flag, so a bad value throws at once instead of at
 * Sample time. GetInternalSampler exposes the same native object to other wrappers so they can
 * pass it on without copying data.
 */
using System;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop {
    /// <summary>
    /// This class can perform a sampling operation on a 2D matrix.
    /// The algorithm can support skipping data or inline binning of the
    /// data.
    /// </summary>
    public unsafe partial class MatrixSubSampler : IDisposable {

        /// <summary>
        /// Determines the algorithm for the sampling across matrix
        /// </summary>
        public enum SampleMode {
            Skip = 0,
            Bin = 1
        }

        /// <summary>
        /// Native sampler whose scale, mode and valid-percent settings persist across Sample calls.
        /// </summary>
        private Core.MatrixSubSampler* sampler;

        /// <summary>
        /// Performs a subsampling.
        /// </summary>
        /// <param name="inputMatrix">Matrix to sample.</param>
        /// <param name="sampledMatrix">Resulting Matrix of the sampling. These dimensions will need to be sampleScale smaller then inputMatrix.</param>
        /// <exception cref="ObjectDisposedException">MatrixSubSampler has already been cleaned up.</exception>
        public void Sample(IntWindow2D inputMatrix, IntMatrix2D sampledMatrix) {
            // The output is a matrix rather than a window, and it is filled in place. For example,
            // with SampleScale 4 a 400 by 300 input maps to a 100 by 75 result.
            NativeApi.MatrixSubSampler_Sample_int(this.sampler, inputMatrix.GetInternalWin(), sampledMatrix.GetInternalMat());
            if (NativeApi.MatrixSubSampler_has_error(this.sampler)) {
                throw NativeUtil.CreateException(NativeApi.MatrixSubSampler_get_error(this.sampler));
            }
        }

        /// <summary>
        /// Performs a subsampling.
        /// </summary>
        /// <param name="inputMatrix">Matrix to sample.</param>
        /// <param name="sampledMatrix">Resulting Matrix of the sampling. These dimensions will need to be sampleScale smaller then inputMatrix.</param>
        /// <exception cref="ObjectDisposedException">MatrixSubSampler has already been cleaned up.</exception>
        public void Sample(DoubleWindow2D inputMatrix, DoubleMatrix2D sampledMatrix) {
            // Double form with the same sizing rule and error poll as the int overload.
            NativeApi.MatrixSubSampler_Sample_double(this.sampler, inputMatrix.GetInternalWin(), sampledMatrix.GetInternalMat());
            if (NativeApi.MatrixSubSampler_has_error(this.sampler)) {
                throw NativeUtil.CreateException(NativeApi.MatrixSubSampler_get_error(this.sampler));
            }
        }

        /// <summary>
        /// The dimension of the sampling area 0 and 1 are not valid will cause std::runtime errors
        /// to throw.
        /// </summary>
        public int SampleScale {
            get {
                return NativeApi.MatrixSubSampler_get_SampleScale(sampler);
            }
            set {
                // A scale that native code refuses leaves its error flag set, and the poll below
                // throws it straight away.
                NativeApi.MatrixSubSampler_set_SampleScale(sampler, value);
                if (NativeApi.MatrixSubSampler_has_error(this.sampler)) {
                    throw NativeUtil.CreateException(NativeApi.MatrixSubSampler_get_error(this.sampler));
                }
            }
        }

        /// <summary>
        /// How the sampling is performed.
        /// </summary>
        public SampleMode SamplingMode {
            get {
                // Cast between the managed and native SampleMode enums by number, so Skip 0 and
                // Bin 1 must keep the same values on both sides.
                return (SampleMode)NativeApi.MatrixSubSampler_get_Mode(sampler);
            }
            set {
                // No error poll follows this set, so it never throws from managed code.
                NativeApi.MatrixSubSampler_set_Mode(sampler, (Core.MatrixSubSampler.SampleMode)value);
            }
        }

        /// <summary>
        /// The minimum percent of valid pixels that a group of pixels determined by
        /// SampleScale needs to have to result in a valid pixel in the result.
		/// The value must be between [0..100].
        /// </summary>
        public float MinimumValidPercent {
            get {
                return NativeApi.MatrixSubSampler_get_MinimumValidPct(sampler);
            }
            set {
                // Worked example: with SampleScale 4 a block holds 16 cells, and a value of 50
                // requires at least 8 of them to be valid.
                NativeApi.MatrixSubSampler_set_MinimumValidPct(sampler, value);
                if (NativeApi.MatrixSubSampler_has_error(this.sampler)) {
                    throw NativeUtil.CreateException(NativeApi.MatrixSubSampler_get_error(this.sampler));
                }
            }
        }

        /// <summary>
        /// Returns the internal <see cref="MatrixSubSampler"/>. This provides a way for related classes
        /// to exchange data directly thereby avoiding processing steps by passing memory block
        /// references instead.
        /// </summary>
        /// <returns>the internal <see cref="MatrixSubSampler"/></returns>
        public Core.MatrixSubSampler* GetInternalSampler() {
            // Copied into a local so the null check and the returned pointer are the same value.
            Core.MatrixSubSampler* s = sampler;
            if (s == null) {
                throw new ObjectDisposedException("MatrixSubSampler has already been disposed.");
            }
            return s;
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
