using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Provides the methods for Reflecting 2d matrices around various axes.
    /// </summary>
    public class MatrixFlipper
    {
        /// <overloads>
        /// Reflects a 2d matrix around the X axis.
        /// </overloads>
        /// <summary>
        /// Flips an input signed 32 bit fixed point matrix.
        /// </summary>
        /// <param name="matrix">The matrix input and output.  As the matrix will be flipped in place,
        /// no additional output parameter is necessary.</param>
        /// <remarks>
        /// If the input matrix contains invalid data, it will be lost,
        /// as it is reflected during the flip.  This behavior may be undesirable,
        /// and in that case the user should clone the input matrix, perform the flip on the clone,
        /// and continue operations using the clone.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">Input Matrix cannot be NULL</exception>
        public unsafe static void FlipX(IntWindow2D matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix", "Input Matrix cannot be NULL.");
            }

            NativeMethods.fnSysFlipMatX(matrix.GetInternalWin());
        }

        /// <summary>
        /// Flips an input 64 bit floating point matrix
        /// </summary>
        /// <param name="matrix">The matrix input and output.  As the matrix will be flipped in place,
        /// no additional output parameter is necessary</param>
        /// <remarks>
        /// If the input matrix contains invalid data, it will be lost,
        /// as it is reflected during the flip.  This behavior may be undesirable,
        /// and in that case the user should clone the input matrix, perform the flip on the clone,
        /// and continue operations using the clone.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">Input Matrix cannot be NULL</exception>
        public unsafe static void FlipX(DoubleWindow2D matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix", "Input Matrix cannot be NULL.");
            }

            NativeMethods.fnSysFlipMatX(matrix.GetInternalWin());
        }

        public unsafe static void FlipY(IntWindow2D matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix", "Input Matrix cannot be NULL.");
            }

            NativeMethods.fnSysFlipMatY(matrix.GetInternalWin());
        }

        public unsafe static void FlipY(DoubleWindow2D matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix", "Input Matrix cannot be NULL.");
            }

            NativeMethods.fnSysFlipMatY(matrix.GetInternalWin());
        }

        /// <summary>
        /// Flips an input signed 32bit fixed point matrix about the X and Y axes simultaneously
        /// </summary>
        /// <param name="matrix">The matrix input and output.  As the matrix will be flipped in place,
        /// no additional output parameter is necessary</param>
        /// <remarks>
        /// If the input matrix contains invalid data, it will be lost,
        /// as it is reflected during the flip.  This behavior may be undesirable,
        /// and in that case the user should clone the input matrix, perform the flip on the clone,
        /// and continue operations using the clone.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">Input Matrix cannot be NULL</exception>
        public unsafe static void FlipXY(IntWindow2D matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix", "Input Matrix cannot be NULL.");
            }

            NativeMethods.fnSysFlipMatXY(matrix.GetInternalWin());
        }

        /// <summary>
        /// Flips an input 64 bit floating point matrix about the X and Y axes simultaneously
        /// </summary>
        /// <param name="matrix">The matrix input and output.  As the matrix will be flipped in place,
        /// no additional output parameter is necessary</param>
        /// <remarks>
        /// If the input matrix contains invalid data, it will be lost,
        /// as it is reflected during the flip.  This behavior may be undesirable,
        /// and in that case the user should clone the input matrix, perform the flip on the clone,
        /// and continue operations using the clone.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">Input Matrix cannot be NULL</exception>
        public unsafe static void FlipXY(DoubleWindow2D matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix", "Input Matrix cannot be NULL.");
            }

            NativeMethods.fnSysFlipMatXY(matrix.GetInternalWin());
        }
    }
}
