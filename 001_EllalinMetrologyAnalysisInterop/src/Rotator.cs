using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Provides the methods for rotating 2d matrices about a specified pivot point.
    /// </summary>
    public class Rotator
    {
        /// <overloads>
        /// Rotates a 2d matrix about a specified pivot point.
        /// </overloads>
        /// <summary>
        /// Rotates a signed 32bit fixed point matrix about a given point.
        /// </summary>
        /// <param name="inMat">Input Matrix</param>
        /// <param name="outMat">Output Matrix</param>
        /// <param name="xPivot">The x coordinate of the pivot point on the input window.
        /// </param>
        /// <param name="yPivot">The y coordinate of the pivot point on the input window.
        /// </param>
        /// <param name="rotAngle">The angle by which the input will be rotated.
        /// </param>
        /// <exception cref="System.ArgumentNullException">Input and/or Output Matrices cannot be NULL.</exception>
        public unsafe static void Rotate(IntWindow2D inMat, IntWindow2D outMat, double xPivot, double yPivot, double rotAngle)
        {
            if (inMat == null)
            {
                throw new ArgumentNullException("inMat", "Input Matrix cannot be NULL.");
            }

            if (outMat == null)
            {
                throw new ArgumentNullException("outMat", "Output Matrix cannot be NULL.");
            }

            NativeMethods.fnSysRotation(inMat.GetInternalWin(), outMat.GetInternalWin(), xPivot, yPivot, rotAngle);
        }

        /// <summary>
        /// Rotates a 64bit floating point matrix about a given point.
        /// </summary>
        /// <param name="inMat">Input Matrix</param>
        /// <param name="outMat">Output Matrix</param>
        /// <param name="xPivot">The x coordinate of the pivot point on the input window.
        /// </param>
        /// <param name="yPivot">The y coordinate of the pivot point on the input window.
        /// </param>
        /// <param name="rotAngle">The angle by which the input will be rotated.
        /// </param>
        /// <exception cref="System.ArgumentNullException">Input and/or Output Matrices cannot be NULL.</exception>
        public unsafe static void Rotate(DoubleWindow2D inMat, DoubleWindow2D outMat, double xPivot, double yPivot, double rotAngle)
        {
            if (inMat == null)
            {
                throw new ArgumentNullException("inMat", "Input Matrix cannot be NULL.");
            }

            if (outMat == null)
            {
                throw new ArgumentNullException("outMat", "Output Matrix cannot be NULL.");
            }

            NativeMethods.fnSysRotation(inMat.GetInternalWin(), outMat.GetInternalWin(), xPivot, yPivot, rotAngle);
        }

    }
}
