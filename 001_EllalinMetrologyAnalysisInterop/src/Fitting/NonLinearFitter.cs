/*
 * Wraps a native NonLinearFitter pointer on top of FitBase and exposes its fit count and auto-fit
 * flag. The constructor passes the pointer to FitBase as a FitBase pointer, then casts the base's
 * baseFitter back to a NonLinearFitter pointer. If that step throws, the object is disposed and
 * the exception rethrown. Dispose clears the typed pointer before base disposal.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe class NonLinearFitter : FitBase
    {
        /// <summary>
        /// Typed view of the same native object that FitBase holds as baseFitter; null means
        /// disposed.
        /// </summary>
        protected unsafe Ellalin.Metrology.Analysis.Core.Fitting.NonLinearFitter* nonLinearFitter = null;
        /// <summary>
        /// The pointer is upcast to the native FitBase type, so the base class owns the generic
        /// handle.
        /// </summary>
        public NonLinearFitter(Ellalin.Metrology.Analysis.Core.Fitting.NonLinearFitter* fitter)
            : base((Ellalin.Metrology.Analysis.Core.FitBase*)fitter)
        {
            try
            {
                // Reads back baseFitter rather than the parameter, so this field matches whatever
                // the base constructor stored.
                this.nonLinearFitter = (Ellalin.Metrology.Analysis.Core.Fitting.NonLinearFitter*)baseFitter;
            }
            catch
            {
                // Disposes the partly built object before rethrowing, so the base class still gets
                // its disposal call.
                Dispose(true);
                throw;
            }
        }
        public double FitCount
        {
            get
            {
                if (this.nonLinearFitter == null) throw new System.ObjectDisposedException("NonLinearFitter has already been disposed.");
                // The fit count comes back as a double.
                return NativeMethods.GetNonLinearFitCount(this.nonLinearFitter);
            }
        }
        public bool AutoFit
        {
            get
            {
                if (this.nonLinearFitter == null) throw new System.ObjectDisposedException("NonLinearFitter has already been disposed.");
                return NativeMethods.GetAutoFit(nonLinearFitter);
            }
            set
            {
                if (this.nonLinearFitter == null) throw new System.ObjectDisposedException("NonLinearFitter has already been disposed.");
                // Sets the auto-fit flag natively with no error check afterwards.
                NativeMethods.SetAutoFit(nonLinearFitter, value);
            }
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Clears the typed pointer so FitCount and AutoFit throw after disposal.
                this.nonLinearFitter = null;
            }
            finally
            {
                // In finally so FitBase disposal always follows.
                base.Dispose(disposing);
            }
        }
    }
}
