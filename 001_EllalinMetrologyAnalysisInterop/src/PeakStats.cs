/*
 * Wraps a native routine that fits a Gaussian to one peak of a peak list and exposes the fit.
 * Calculate unwraps the list and the chosen peak, hands both to the native object, and throws if
 * the object's status reports a failure afterwards. The read-only properties then read the fitted
 * location, value, side positions and values, and area straight from that same native object.
 * Nothing is cached on the managed side, so each read reflects the native object at that moment.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// This class attempts to fit a Gaussian to an arbitrary peak, given the position
    /// and amplitude of the peak, and points to either side. The peak does not need to 
    /// fit the exact definition of a Gaussian. The width and amplitude of the fitted 
    /// Gaussian will match those of the sampled peak, and the points beyond the peak inflection 
    /// points will closely match the Gaussian.
    /// </summary>
    public unsafe partial class PeakStats : IDisposable
    {
        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Protected Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        protected Core.PeakStats* baseStats;

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Protected Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Class Constructor.</summary>
        /// <param name="base">Pointer to the native peak stats class.</param>
        protected PeakStats(Core.PeakStats* @base)
        {
            // The constructor is protected, so a derived wrapper supplies the native stats object.
            baseStats = @base;
        }

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Public Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */
        /// <summary>The X value of the peak (maxima/minima) of the Gaussian.</summary>
        public double PeakLocation
        {
            get
            {
                // Each property calls its native getter on every access. Reading PeakLocation
                // twice makes two native calls.
                return Module1.fhv(baseStats);
            }
        }

        /// <summary>The Y value of the peak (maxima/minima) of the Gaussian.</summary>
        public double PeakValue
        {
            get
            {
                return Module1.fhw(baseStats);
            }
        }

        /// <summary>The X value of the left side of the Gaussian.</summary>
        public double LeftPeakLocation
        {
            get
            {
                return Module1.fhx(baseStats);
            }
        }

        /// <summary>The X value of the Right side of the Gaussian.</summary>
        public double RightPeakLocation
        {
            get
            {
                return Module1.fhy(baseStats);
            }
        }

        /// <summary>The Y value of the Left side of the Gaussian.</summary>
        public double LeftPeakValue
        {
            get
            {
                return Module1.fhz(baseStats);
            }
        }

        /// <summary>The Y value of the Right side of the Gaussian.</summary>
        public double RightPeakValue
        {
            get
            {
                return Module1.fia(baseStats);
            }
        }

        /// <summary>The integral (area) under the Gaussian curve.</summary>
        public double PeakArea
        {
            get
            {
                // The area is returned as the native object reports it, with no unit conversion
                // here.
                return Module1.fib(baseStats);
            }
        }

        /// <summary>
        /// Use the provided peak list and peak info to find the Gaussian stats.
        /// </summary>
        public void Calculate(PeakInfoList list, PeakInfo info)
        {
            // Both wrappers are unwrapped before the native call, so a disposed list or peak
            // throws ObjectDisposedException without touching the stats object.
            Module1.fhu(baseStats, list.GetInternal(), info.GetInternal());
            // The status read here is the stats object's own. Errors arising from the inputs
            // surface only if the native routine records them there.
            if (Module1.dod(Module1.edb(baseStats)))
            {
                throw Module1.cuw(Module1.edb(baseStats));
            }
        } /* Calculate() */

        /// <summary>Access to the base stats native pointer.</summary>
        /// <returns>Native pointer to the native peak stats class.</returns>
        public Core.PeakStats* GetInternalStats()
        {
            Core.PeakStats* tmp = baseStats;
            // A null pointer is reported as disposal rather than being passed on.
            if (null == tmp)
            {
                throw new ObjectDisposedException(
                    "PeakStats has already been disposed.");
            }

            return tmp;
        } 

        /// <summary>
        /// Releases all managed and umnmanged resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs before SuppressFinalize, so the finalizer stays registered if
            // cleanup throws.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    } /* class PeakStats */
} /* Ellalin.Metrology.Analysis.Interop namespace*/
