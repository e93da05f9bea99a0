/*
 * Wraps a native routine that fits a rotationally symmetric surface about a caller-chosen centre
 * and writes the result to an output matrix. Calculate hands the input window, the centre
 * coordinates cx and cy, and the output matrix to the native object in one call. No status check
 * follows that call here.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    /// <summary>
    /// This class calculates and removes an analytic 3-term surface that is the best fit to a 
    /// set of data points.  The surface consists of a paraboloid (with even parameters) 
    /// RxRy/2*R + R/2 + Z = 1.
    /// </summary>
    public unsafe partial class RemoveRotationallyInvariantSurface : IDisposable
    {
        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Private Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        private Core.RemoveRotationallyInvariantSurface* instance;

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Public Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>
        /// Calculate the unique, analytic, rotationally invariant surface that is 
        /// "best fit" to the given data.  The resultant function is 
        /// RxRy/2*R + R/2 + Z = 1.  
        /// R is the radius from the center of rotation (cx,cy).  
        /// Parameters Rx and Ry represent the radii of curvature at the center of 
        /// the surface,666.667 indicates zero curvature.  Parameter Z is the vertex 
        /// of the surface, which is the same as the piston term for phase data.
        /// 
        /// The mask should be used if there are NaNs in the data or you do not want 
        /// part of the input matrix included in the fit.  Visible pixels are included in the 
        /// fit, masked pixels are not.  setting the mask to NULL will use all data 
        /// points in the calculation.
        /// </summary>
        public void Calculate(DoubleWindow2D input, double cx, double cy, DoubleMatrix2D output)
        {
            // The input is unwrapped with GetInternalWin and the output with GetInternalMat. cx
            // and cy are passed as raw doubles with no range test, so a centre outside the window
            // is left to the native fit.
            Module1.ezg(instance, input.GetInternalWin(), cx, cy, output.GetInternalMat());
        }

        /// <summary>
        /// Releases all resources used by this object without waiting for the 
        /// garbage collector to invoke the finalize.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs before SuppressFinalize, so the finalizer stays registered if
            // cleanup throws.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    } /* class RemoveRotationallyInvariantSurface */
} /* Ellalin.Metrology.Analysis.Interop.Calculation */
