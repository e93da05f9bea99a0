/*
 * Wraps a pointer to a native GaussianFitter and exposes its centre, spread and peak scale as
 * plain double properties. Each getter and setter throws ObjectDisposedException once the pointer
 * is null, and otherwise forwards to a NativeMethods call. The setters do not check for native
 * errors. The class keeps its own typed pointer next to the nonLinearFitter pointer held by its
 * NonLinearFitter base. Dispose clears this class's pointer first, and the base Dispose then
 * clears its own.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class GaussianFitter : NonLinearFitter
    {
        #region --- Internal Interface ---
        /// <summary>
        /// Gaussian-specific handle, separate from the base class's nonLinearFitter pointer; each
        /// is cleared by its own Dispose override.
        /// </summary>
        protected unsafe Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* fitter = null;
        #endregion

        #region API Properties
        /// <summary>X origin of Gaussian fit in x units.</summary>
        public double X0
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("GaussianFitter has already been disposed.");
                // Returns the native value directly as a double with no unit wrapping, unlike the
                // UnitNumber parameters of the cone and sphere fitters.
                return NativeMethods.GaussianGetX0(fitter);
            }
            set
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("GaussianFitter has already been disposed.");
                // No native error check follows this write.
                NativeMethods.GaussianSetX0(fitter, value);
            }
        }
        /// <summary>Y origin of Gaussian fit in x units.</summary>
        public double Y0
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("GaussianFitter has already been disposed.");
                return NativeMethods.GaussianGetY0(fitter);
            }
            set
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("GaussianFitter has already been disposed.");
                // No error check follows, the same as the X0 setter.
                NativeMethods.GaussianSetY0(fitter, value);
            }
        }
        /// <summary>Sigma (spread) parameter of Gaussian.</summary>
        public double Sigma
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("GaussianFitter has already been disposed.");
                // Reads the spread straight from the native fitter.
                return NativeMethods.GaussianGetSigma(fitter);
            }
            set
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("GaussianFitter has already been disposed.");
                NativeMethods.GaussianSetSigma(fitter, value);
            }
        }
        /// <summary>Scale factor on Gaussian - peak value at X0,Y0.</summary>
        public double Scale
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("GaussianFitter has already been disposed.");
                return NativeMethods.GaussianGetScale(fitter);
            }
            set
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("GaussianFitter has already been disposed.");
                // Sets the peak value on the native fitter with no error check afterwards.
                NativeMethods.GaussianSetScale(fitter, value);
            }
        }
        #endregion
        
        #region Dispose method.
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Clears only the Gaussian handle; the nonLinearFitter pointer is cleared by the
                // NonLinearFitter override reached through base.Dispose.
                fitter = null;
            }
            finally
            {
                // In finally so the NonLinearFitter and FitBase disposal chain always runs.
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
