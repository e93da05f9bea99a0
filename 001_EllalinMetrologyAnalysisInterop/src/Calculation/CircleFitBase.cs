/*
 * Base wrapper around a native circle fitter supplied by a derived class. It sets the fit's
 * starting centre, reads back the fitted centre and radius, and exposes the raw pointer to other
 * interop code. The pointer is taken as given: this class neither allocates nor checks it, except
 * in InternalBaseFitter.
 */
using System;

using Ellalin.Metrology.Analysis.Core.Calculation.VectorFit;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class CircleFitBase : IDisposable
    {
        protected unsafe Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* baseFitter;

        /// <summary>
        /// Stores the pointer a derived constructor passes in; no allocation or null check happens
        /// here.
        /// </summary>
        protected unsafe CircleFitBase(Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase *@base)
        {
            baseFitter = @base;
        }

        private unsafe void CheckStatus()
        {
            if (srz_has_error(ci_circle_fit_get_probleme(baseFitter)))       
            {
                throw interop_error_get_exception(ci_circle_fit_get_probleme(baseFitter));
            }
        }
        /// <summary>
        /// Starting x coordinate written to native code; FitStartY is its y counterpart.
        /// </summary>
        public unsafe double FitStartX
        {
            get
            {
                return ci_circle_fit_get_x0(baseFitter);
            }
            set
            {
                ci_circle_fit_set_x0(baseFitter, value);
            }
        }

        public unsafe double FitStartY
        {
            get
            {
                return ci_circle_fit_get_y0(baseFitter);
            }
            set
            {
                ci_circle_fit_set_y0(baseFitter, value);
            }
        }

        /// <summary>
        /// Radius, FitX and FitY read the native solution values and do not run a fit or check for
        /// errors.
        /// </summary>
        public unsafe double Radius
        {
            get
            {
                return ci_circle_fit_get_solution_r(baseFitter);
            }
        }

        public unsafe double FitX
        {
            get
            {
                return ci_circle_fit_get_solution_x(baseFitter);
            }
        }

        public unsafe double FitY
        {
            get
            {
                return ci_circle_fit_get_solution_y(baseFitter);
            }
        }

        public unsafe Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* InternalBaseFitter
        {
            get
            {
                // Copied to a local so the null test and the return use the same value; a null
                // pointer is reported as disposal.
                Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* baseFitterPtr = baseFitter;

                if (baseFitterPtr == null)
                {
                    throw new ObjectDisposedException("CircleFitBase has already been disposed.");
                }

                return baseFitterPtr;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all managed and unmanaged resources owned by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
