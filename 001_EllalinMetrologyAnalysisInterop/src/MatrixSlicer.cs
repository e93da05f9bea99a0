/*
 * Declares the interpolation and circular-unroll choices for a native 2D slicer, together with the
 * native pointer. CheckStatus turns a native error flag into a managed exception.
 */
using System;
using System.Linq;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop {
    /// <summary>
    /// This class can performa a slice operation on a 2D matrix.
    /// Interpolation across the 'holes' in the data using two algorithms is
    /// supported. You can also unroll a circular data path.
    /// </summary>
    public unsafe partial class MatrixSlicer : IDisposable {
        /// <summary>
        /// Determines the algorithm for the interpolation across empty
        /// areas in the data.
        /// </summary>
        public enum InterpolationType {
            /// <summary>
            /// The numbers are fixed rather than following declaration order: InterpNone is 0
            /// although it is listed last, and casts to native values depend on these numbers.
            /// </summary>
            InterpPlane = 1,
            InterpBilinear = 2,
            InterpNone = 0,
        }

        /// <summary>
        /// Unrolls the slice as if it came from a circular path.
        /// </summary>
        public enum UnrollCircularType {
            /// <summary>
            /// Zero means no unroll, so a default-initialised value performs none.
            /// </summary>
            None = 0,
            Circumference = 1,
            Angle = 2,
        }

        private Core.MatrixSlicer* slicer;

        private void CheckStatus() {
            if (NativeApi.MatrixSlicer_has_error(slicer)) {
                throw NativeUtil.CreateException(NativeApi.MatrixSlicer_get_error(slicer));
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
