/*
 * The vector half of MatrixMath: a matrix times a vector, the matrix read by rows from its
 * window origin.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public partial class MatrixMath
    {
        /// <summary>result = matrix x vector; matrix has Width columns (vector length) and Height rows (result length).</summary>
        public static void Multiply(DoubleMatrix2D matrix, double[] vector, double[] result)
        {
            if (matrix == null) throw new ObjectDisposedException("lMatrix argument is null");
            if (vector == null) throw new ArgumentNullException("vector");
            if (result == null) throw new ArgumentNullException("result");
            if (vector.Length != matrix.Width || result.Length != matrix.Height)
                throw new RankException("matrix-vector rank mismatch");
            double[,] m = matrix.Raw;
            for (int i = 0; i < result.Length; i++)
            {
                double sum = 0.0;
                for (int j = 0; j < vector.Length; j++) sum += m[i, j] * vector[j];
                result[i] = sum;
            }
        }
    }
}
