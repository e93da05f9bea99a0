using System;

using ZMA = Ellalin.Metrology.Analysis;



namespace Ellalin.Metrology.Analysis.Interop
{
    public partial class MatrixMath
    {
        /// <summary>
        /// Multiplication of an Int matrix by a double scalefactor
        /// </summary>
        /// <param name="lMatrix"></param>
        /// <param name="scalefactor"></param>
        public unsafe static void Multiply(IntMatrix2D lMatrix, double scalefactor)
        {
            if (lMatrix == null)
                throw new ObjectDisposedException("lMatrix argument is null");

            Boolean ok = Module1.exm(lMatrix.GetInternalMat(), scalefactor);

            if (!ok)
                throw new RankException("matrix-vector rank mismatch");
        }// Multiply()

        /// <summary>
        /// Double matrix by double matrix multiplication. result is returned in the result argument.
        /// </summary>
        /// <param name="lMatrix"></param>
        /// <param name="rMatrix"></param>
        /// <param name="result"></param>
        public unsafe static void Multiply(DoubleMatrix2D lMatrix, DoubleMatrix2D rMatrix, DoubleMatrix2D result)
        {
            if (lMatrix == null)
                throw new ObjectDisposedException("lMatrix argument is null");
            if (rMatrix == null)
                throw new ObjectDisposedException("rMatrix argument is null");
            if (result == null)
                throw new ObjectDisposedException("result argument is null");

            Boolean ok = Module1.exm(lMatrix.GetInternalMat(), rMatrix.GetInternalMat(), result.GetInternalMat());

            if (!ok)
                throw new RankException("matrix-vector rank mismatch");
        }// Multiply()
    }// MatrixMath
}
