/*
 * Applies element-wise operations to two same-sized matrices through one native operator object
 * and writes every result back into the first matrix. XorValid flags the cells where two validity
 * masks disagree. Mask keeps or clears the cells of the first matrix according to the second. Each
 * operation comes in an int and a double form that reach separate native entry points. After each
 * native call the operator's error flag is polled, and a failure such as mismatched sizes is
 * rethrown as a managed exception.
 */
using System;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop {
    /// <summary>
    /// An operator class so we can perform simple operations two matricices.
    /// </summary>
    public unsafe partial class MatrixOperator : IDisposable {
        /// <summary>
        /// Native operator shared by all four operations; it holds no matrix data between calls,
        /// only its error state.
        /// </summary>
        private Core.MatrixOperator* op;

        /// <summary>
        /// XOR the valid count between two masks of type Int32 (ie. validity masks). This gives you areas
        /// where the two maksk have mismatched valid flags. The result of the xor is placed in mask 1 with
        /// merge semantics for all values. Do not use doubles is this method they are will convert to ints.
        /// </summary>
        /// <param name="matrix1">matrix containing the mask and result.</param>
        /// <param name="matrix2">matrix containing the mask</param>
        /// <exception cref="ObjectDisposedException">MatrixOperator has already been cleaned up.</exception>
        /// <exception cref="ArgumentException">matricies are not the same size..</exception>
        public void XorValid(IntWindow2D matrix1, IntWindow2D matrix2) {
            // matrix1 is both input and output, so its prior contents are overwritten. For
            // example, a cell valid in matrix1 but invalid in matrix2 ends up marked as
            // mismatched, while a cell valid in both does not.
            NativeApi.MatrixOperator_XorValid_int(op, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeApi.MatrixOperator_has_error(op)) {
                throw NativeUtil.CreateException(NativeApi.MatrixOperator_get_error(op));
            }
        }

        /// <summary>
        /// XOR the valid count between two masks of type Int32 (ie. validity masks). This gives you areas
        /// where the two maksk have mismatched valid flags. The result of the xor is placed in mask 1 with
        /// merge semantics for all values. Do not use doubles is this method they are will convert to ints.
        /// </summary>
        /// <param name="matrix1">matrix containing the mask and result.</param>
        /// <param name="matrix2">matrix containing the mask</param>
        /// <exception cref="ObjectDisposedException">MatrixOperator has already been cleaned up.</exception>
        /// <exception cref="ArgumentException">matricies are not the same size..</exception>
        public void XorValid(DoubleWindow2D matrix1, DoubleWindow2D matrix2) {
            // Same flow as the int overload but through the double entry point, so the caller's
            // matrices keep their element type.
            NativeApi.MatrixOperator_XorValid_double(op, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeApi.MatrixOperator_has_error(op)) {
                throw NativeUtil.CreateException(NativeApi.MatrixOperator_get_error(op));
            }
        }

        /// <summary>
        /// Performs a in place matrix mask where one matrix acts as a validity mask for the
        /// second matrix. You have a choice to include or exclude based on the 'exclude' flag. 
        /// When including/exculding the value of base for every location that is include/exclude.
        /// The values for matrix1 and matrix1 MUST be the same.
        /// </summary>
        /// <param name="matrix1">matrix containing the mask and result</param>
        /// <param name="matrix2">matrix containing the mask.</param>
        /// <param name="exclude">true if mask is to exclude and false if mask is to include</param>
        /// <exception cref="ObjectDisposedException">MatrixOperator has already been cleaned up.</exception>
        /// <exception cref="ArgumentException">matricies are not the same size..</exception>
        public void Mask(IntWindow2D matrix1, IntWindow2D matrix2, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool exclude) {
            // exclude crosses as a one-byte bool. With true the cells that matrix2 selects are
            // cleared in matrix1; with false only those cells are kept.
            NativeApi.MatrixOperator_Mask_int(op, matrix1.GetInternalWin(), matrix2.GetInternalWin(), exclude);
            if (NativeApi.MatrixOperator_has_error(op)) {
                throw NativeUtil.CreateException(NativeApi.MatrixOperator_get_error(op));
            }
        }

        /// <summary>
        /// Performs a in place matrix mask where one matrix acts as a validity mask for the
        /// second matrix. You have a choice to include or exclude based on the 'exclude' flag. 
        /// When including/exculding the value of base for every location that is include/exclude.
        /// The values for matrix1 and matrix1 MUST be the same.
        /// </summary>
        /// <param name="matrix1">matrix containing the mask and result</param>
        /// <param name="matrix2">matrix containing the mask.</param>
        /// <param name="exclude">true if mask is to exclude and false if mask is to include</param>
        /// <exception cref="ObjectDisposedException">MatrixOperator has already been cleaned up.</exception>
        /// <exception cref="ArgumentException">matricies are not the same size..</exception>
        public void Mask(DoubleWindow2D matrix1, DoubleWindow2D matrix2, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool exclude) {
            // Double form of Mask with the same in-place result in matrix1 and the same error poll
            // afterwards.
            NativeApi.MatrixOperator_Mask_double(op, matrix1.GetInternalWin(), matrix2.GetInternalWin(), exclude);
            if (NativeApi.MatrixOperator_has_error(op)) {
                throw NativeUtil.CreateException(NativeApi.MatrixOperator_get_error(op));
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
