/*
 * Wraps a native two-dimensional slope distribution calculator. SetLimits gives the native object
 * an X bin count, then the analysis window together with a Y bin count, and checks the status
 * once. Calculate hands the window and an output matrix to the native routine and checks the
 * status again. The limit and resolution getters then read values from the native object. Their
 * UnitNumber overloads store the same numbers in a caller-supplied object tagged as radians, and
 * the double overloads return them bare.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Calculates the distribution of slopes, in two dimensions, present in a DoubleMatrix. The distribution is expressed in a
    /// RGB SignalMatrix, 3 channels, range 256, where the values of each channel are maximized to be shades of gray.
    /// The SlopeHistogram contains a set of output variables that contribute to the calculation of the histogram. For example,
    /// to analyze the frequency distribution of values within the histogram, the GetLowerLimitAngle, GetLowerLimitSlope,
    /// GetHistogramResolutionX/Y, GetUpperLimitAngle, GetUpperLimitSlope methods can be used to produce a translation table.
    /// </summary>
    public unsafe partial class SlopeHistogram : IDisposable
    {
        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Private Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        private Core.SlopeHistogram* slopeHist;

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Public Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Gets number of slopes within the histogram's range.</summary>
        /// <returns>Number of slopes within the range.</returns>
        public int GetCountInRange()
        {
            // Read straight from the native object, with no status check.
            return Module1.edc(slopeHist);
        }

        /// <summary>
        /// Sets the range of the analysis and the number of summary bins in X and Y.  The horizontal and vertical
        /// window sizes, if they exceed the matrix sizes, will default to the maximum matrix dimensions.
        /// </summary>
        public void SetLimits(DoubleWindow2D matrix1, int binsX, int binsY)
        {
            // binsX goes in through Module1.gds before the window and binsY go through
            // Module1.gdq. The status is checked once, after both native calls.
            Module1.gds(slopeHist, binsX);
            Module1.gdq(slopeHist, matrix1.GetInternalWin(), binsY);
            if (Module1.dod(Module1.edj(slopeHist)))
            {
                throw Module1.cuw(Module1.edj(slopeHist));
            }
        } /* SetLimits() */

        /// <summary>
        /// Sets the range of the analysis and the number of summary bins in X and Y.  The horizontal and vertical
        /// window sizes, if they exceed the matrix sizes, will default to the maximum matrix dimensions.
        /// </summary>
        public void SetLimits(IntWindow2D matrix1, int binsX, int binsY)
        {
            // Identical to the double overload, except that an integer window reaches the same
            // native routines.
            Module1.gds(slopeHist, binsX);
            Module1.gdq(slopeHist, matrix1.GetInternalWin(), binsY);
            if (Module1.dod(Module1.edj(slopeHist)))
            {
                throw Module1.cuw(Module1.edj(slopeHist));
            }
        } /* SetLimits() */


        /// <summary>Starts slope distribution process boundary relative to matrix.</summary>
        public void Calculate(DoubleWindow2D matrix1, DoubleMatrix2D matrix2)
        {
            // The window's native region and the output matrix's native pointer go to Module1.gdp
            // in a single call, then the histogram's status decides whether to throw.
            Module1.gdp(slopeHist, matrix1.GetInternalWin(), matrix2.GetInternalMat());
            if (Module1.dod(Module1.edj(slopeHist)))
            {
                throw Module1.cuw(Module1.edj(slopeHist));
            }
        } /* Calculate() */

        /// <summary>Starts slope distribution process boundaray relative to matrix.</summary>
        public void Calculate(IntWindow2D matrix1, DoubleMatrix2D matrix2)
        {
            // Same flow as the double-window overload.
            Module1.gdp(slopeHist, matrix1.GetInternalWin(), matrix2.GetInternalMat());
            if (Module1.dod(Module1.edj(slopeHist)))
            {
                throw Module1.cuw(Module1.edj(slopeHist));
            }
        } /* Calculate() */

        /// <summary> Get the lower limit angle of the histogram.</summary>
        /// <param name="angleUnitLowerLimit">Lower limit of the slopehistogram in radians.</param>
        public void GetLowerLimitAngle(UnitNumber angleUnitLowerLimit)
        {
            // This overload fills the caller's object instead of returning a value. Every
            // UnitNumber overload tags its value with Unit.Radians, including the slope ones.
            double angleLowerLimit = Module1.edd(slopeHist);
            angleUnitLowerLimit.SetValue(angleLowerLimit, Unit.Radians);
        }

        /// <summary> Get the lower limit angle of the histogram.</summary>
        /// <returns>Lower limit of the slopehistogram in radians.</returns>
        public double GetLowerLimitAngle()
        {
            return Module1.edd(slopeHist);
        }

        /// <summary> Get the lower limit slope of the histogram.</summary>
        /// <param name="slopeUnitLowerLimit">Lower limit of the slopehistogram in radians.</param>
        public void GetLowerLimitSlope(UnitNumber slopeUnitLowerLimit)
        {
            // Tagged with Unit.Radians exactly like the angle getters, even though this is the
            // slope limit.
            double slopeLowerLimit = Module1.ede(slopeHist);
            slopeUnitLowerLimit.SetValue(slopeLowerLimit, Unit.Radians);
        }

        /// <summary> Get the lower limit slope of the histogram.</summary>
        /// <returns>Lower limit of the slopehistogram in radians.</returns>
        public double GetLowerLimitSlope()
        {
            return Module1.ede(slopeHist);
        }

        /// <summary> Get the upper limit angle of the histogram.</summary>
        /// <param name="angleUnitUpperLimit">Upper limit of the slopehistogram in radians.</param>
        public void GetUpperLimitAngle(UnitNumber angleUnitUpperLimit)
        {
            // Same pattern as the lower limit: the native value is read once and stored with
            // Unit.Radians.
            double angleUpperLimit = Module1.edf(slopeHist);
            angleUnitUpperLimit.SetValue(angleUpperLimit, Unit.Radians);
        }

        /// <summary> Get the upper limit angle of the histogram.</summary>
        /// <returns>Upper limit of the slopehistogram in radians.</returns>
        public double GetUpperLimitAngle()
        {
            return Module1.edf(slopeHist);
        }

        /// <summary> Get the upper limit slope of the histogram.</summary>
        /// <param name="slopeUnitUpperLimit">Upper limit of the slopehistogram in radians.</param>
        public void GetUpperLimitSlope(UnitNumber slopeUnitUpperLimit)
        {
            // The slope upper limit is likewise stored as radians in the caller's UnitNumber.
            double slopeUpperLimit = Module1.edg(slopeHist);
            slopeUnitUpperLimit.SetValue(slopeUpperLimit, Unit.Radians);
        }

        /// <summary> Get the upper limit slope of the histogram.</summary>
        /// <returns>Upper limit of the slopehistogram in radians.</returns>
        public double GetUpperLimitSlope()
        {
            return Module1.edg(slopeHist);
        }

        /// <summary> Get the histogram resolution in X.</summary>
        /// <returns>Histogram resolution in X.</returns>
        public double GetHistogramResolutionX()
        {
            // The resolution getters return plain doubles with no unit attached and no status
            // check.
            return Module1.edh(slopeHist);
        }

        /// <summary> Get the histogram resolution in Y.</summary>
        /// <returns>Histogram resolution in Y.</returns>
        public double GetHistogramResolutionY()
        {
            return Module1.edi(slopeHist);
        }

        /// <summary>
        /// Releases all resources used by this object without waiting for the garbage
        /// collector to invoke the finalize.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs before SuppressFinalize, so the finalizer stays registered if
            // cleanup throws.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    } /* class SlopeHistogram */
} /* Ellalin.Metrology.Analysis.Interop namespace */
