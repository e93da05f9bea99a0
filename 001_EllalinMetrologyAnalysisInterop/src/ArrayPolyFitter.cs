/*
 * Wraps a pointer to a native Core.ArrayPolyFitter and exposes its fit order, reference point and
 * polynomial coefficients as managed properties. Each accessor forwards to a NativeMethods call on
 * that pointer. Before doing so, it throws ObjectDisposedException if the pointer is null. Only
 * the FitType and ReferencePoint setters ask the native side afterwards whether the call failed
 * and rethrow its error. Dispose clears the pointer before base disposal runs, so any property
 * used after that throws instead of reaching native code.
 */
using System;
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Fitting;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ArrayPolyFitter : ArrayFitBase
    {
        #region --- Internal interface ---

        /// <summary>
        /// Handle to the native fitter that every accessor forwards to; a null value is treated as
        /// "disposed" by every member below.
        /// </summary>
        protected unsafe Core.ArrayPolyFitter* fitter = null;
        #endregion

        #region -- API Methods --


        /// <summary>
        /// Get the underlying PolyFitter object - Internal use only.
        /// </summary>
        public unsafe Core.ArrayPolyFitter* GetInternalPolyFit()
        {
            // Same null guard as the properties, so the raw pointer is never handed out after
            // Dispose has cleared it.
            if (fitter == null)
                throw new ObjectDisposedException("ArrayPolyFitter has already been disposed.");
            // The pointer is returned as-is, and this object keeps no record of it. Clearing the
            // field in Dispose does not change copies that callers already hold.
            return fitter;
        }

        #endregion

        #region --- API Properties ---

        /// <summary>Fit type - order of polynomial terms to fit to data.</summary>
        public enum SurfType
        {
            /// <summary>No fit will be done.</summary>
            None = 0,
            /// <summary>Offset coefficient only will be fit.</summary>
            Piston = 1,
            /// <summary>Line will be fit.</summary>
            Line = 2,
            /// <summary>Parabola will be fit.</summary>
            Parabola = 3,
            /// <summary>Cubic will be fit.</summary>
            Order3 = 4,
            /// <summary>Quartic will be fit.</summary>
            Order4 = 5
        };
        /// <summary>Array Polyfit type</summary>
        public SurfType FitType
        {
            get
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                // The cast is by integer value, so a native value of 3 reads back as Parabola and
                // 5 as Order4.
                return (SurfType)NativeMethods.GetSurfType(fitter);
            }
            set
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                // The managed enum is converted to the native enum by its integer value, so Line
                // (2) is passed as 2.
                NativeMethods.SetSurfType(fitter, (Core.ArrayPolyFitter.SurfType)value);
                // The native setter does not throw itself; NotifyError reports a failure it
                // recorded, and the exception built by ThrowLastException is thrown here so a bad
                // fit order surfaces at the assignment.
                if (NativeMethods.NotifyError(fitter))
                    throw NativeMethods.ThrowLastException(fitter);
            }
        }

        /// <summary>Reference point for polynomial terms.</summary>
        public double ReferencePoint
        {
            // Write-only; like FitType, the setter checks for a native error right after the value
            // is passed down.
            set
            {
                if (fitter == null) throw new System.ObjectDisposedException("ArrayPolyFitter has already been disposed.");
                NativeMethods.SetReferencePoint(fitter, value);
                if (NativeMethods.NotifyError(fitter))
                    throw NativeMethods.ThrowLastException(fitter);
            }
        }
        /// <summary>
        /// Number of valid data points used in the fit.
        /// </summary>
        public double FitCount
        {
            get
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                // Returned as a double even though it is a count of data points.
                return NativeMethods.GetFitCount(fitter);
            }
        }
        /// <summary>Size of coefficient for polynomial X term.</summary>
        public double XCoef
        {
            get
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                return NativeMethods.GetXCoef(fitter);
            }
            set
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                // Unlike FitType and ReferencePoint, no NotifyError check follows, so a native
                // failure here is not turned into an exception.
                NativeMethods.SetXCoef(fitter, value);
            }
        }
        /// <summary>Size of coefficient for polynomial X2 term.</summary>
        public double X2Coef
        {
            get
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                return NativeMethods.GetX2Coef(fitter);
            }
            set
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                NativeMethods.SetX2Coef(fitter, value);
            }
        }
        /// <summary>Size of offset coefficient.</summary>
        public double OffsetCoef
        {
            get
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                return NativeMethods.GetOffsetCoef(fitter);
            }
            set
            {
                if (fitter == null) throw new System.ObjectDisposedException("PolyFitter has already been disposed.");
                NativeMethods.SetOffsetCoef(fitter, value);
            }
        }
        /// <summary>Applied reference point.</summary>
        public double RefX
        {
            get
            {
                if (fitter == null) throw new System.ObjectDisposedException("ModeFitter has already been disposed.");
                return NativeMethods.GetRefX(fitter);
            }
        }

        #endregion

        /// <summary>
        /// The attribute allows corrupted-state exceptions raised during disposal to reach managed
        /// handlers on .NET Framework, so the finally block still hands over to base disposal.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // This only drops this class's reference, which makes every later accessor throw
                // ObjectDisposedException.
                fitter = null;
            }
            finally
            {
                // Placed in finally so the base class always gets its disposal call, even if
                // clearing the field were to fail.
                base.Dispose(disposing);
            }
        }
    }
}
