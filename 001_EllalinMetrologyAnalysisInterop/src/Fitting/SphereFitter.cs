/*
 * Wraps a pointer to a native SphereFitter and exposes a fixed-radius option, the centre
 * coordinates and the radius as managed properties. The centre coordinates are read and written as
 * UnitNumber. Getters wrap the native value in a new UnitNumber, and setters pass
 * value.GetInternal() to native code. Every accessor throws ObjectDisposedException once the
 * pointer is null, and no setter checks for a native error. R can only be set, so the radius given
 * here is an input, used for example with UseFixedRadius. Dispose clears the pointer before
 * handing over to base disposal.
 */
using System;
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Core.Fitting;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class SphereFitter : FitBase
    {
        #region --- Internal Interface ---
        /// <summary>
        /// Native sphere fitter handle; null means this wrapper has been disposed.
        /// </summary>
        unsafe Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* fitter = null;
        #endregion

        #region --- API Properties ---

        #region Options

        /// <summary>True to fix the radius to the specified value.</summary>
        public bool UseFixedRadius
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Reads the flag from native state each time, with no managed cache.
                return NativeMethods.GetSphereUseFixedRadius(fitter);
            }
            set
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Writes the fixed-radius flag with no native error check.
                NativeMethods.SetSphereUseFixedRadius(fitter, value);
            }
        }
        #endregion

        #region Fitting parameters
        /// <summary>The x coordinate of the center of the sphere.</summary>
        public UnitNumber X
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Each read builds a new UnitNumber, so changing the result does not change the
                // fitter until it is assigned back.
                return new UnitNumber(NativeMethods.GetSphereX(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Passes only the internal native value of the UnitNumber.
                NativeMethods.SetSphereX(fitter, value.GetInternal());
            }
        }
        /// <summary>The y coordinate of the center of the sphere.</summary>
        public UnitNumber Y
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Same wrap-on-read pattern as X.
                return new UnitNumber(NativeMethods.GetSphereY(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                NativeMethods.SetSphereY(fitter, value.GetInternal());
            }
        }
        /// <summary>The z coordinate of the center of the sphere.</summary>
        public UnitNumber Z
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Wraps the native z value in a new UnitNumber.
                return new UnitNumber(NativeMethods.GetSphereZ(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Writes the native z value with no error check afterwards.
                NativeMethods.SetSphereZ(fitter, value.GetInternal());
            }
        }
        /// <summary>The radius of the sphere.</summary>
        public UnitNumber R
        {
            // Write-only: the radius can be supplied to the fitter but not read back through this
            // class.
            set
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Passes the internal native value of the radius with no NotifyError check.
                NativeMethods.SetSphereR(fitter, value.GetInternal());
            }
        }

        #endregion
        #endregion
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Clearing the handle makes every accessor above throw ObjectDisposedException
                // from now on.
                fitter = null;
            }
            finally
            {
                // In finally so FitBase disposal always runs.
                base.Dispose(disposing);
            }
        }
    }
}
