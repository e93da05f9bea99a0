/*
 * Wraps a pointer to a native ConeFitter and exposes its options and apex and orientation
 * parameters as managed properties. The X, Y, Z, Alpha, Beta and Gamma properties convert between
 * UnitNumber and the native value. Getters wrap the returned native value in a new UnitNumber, and
 * setters pass value.GetInternal(). Each accessor first throws ObjectDisposedException when the
 * pointer is null, then forwards to a NativeMethods call. None of the setters check for a native
 * error afterwards. CheckError provides that check by turning a recorded native error into a
 * thrown exception. Dispose clears the pointer before base disposal, so later property access
 * throws.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Core.Fitting;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class ConeFitter : FitBase
    {
        #region --- Internal Interface ---
        /// <summary>
        /// Native cone fitter handle; null means this wrapper has been disposed, and every accessor
        /// tests it before calling into native code.
        /// </summary>
        unsafe Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* fitter = null;
        #endregion

        #region API Properties

        #region Options

        /// <summary>True to fix the alpha angle to the specified value.</summary>
        public bool UseFixedAngle
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("ConeFitter has already been disposed.");
                // Reads the option straight from the native fitter, so the value reflects native
                // state rather than a managed copy.
                return NativeMethods.GetConeUseFixedAngle(fitter);
            }
            set
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("ConeFitter has already been disposed.");
                // The fixed-angle flag is written with no error check afterwards.
                NativeMethods.SetConeUseFixedAngle(fitter, value);
            }
        }
        #endregion

        #region Fitting parameters
        /// <summary>Measured approximate x coordinate of the apex of the cone.</summary>
        public UnitNumber X
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // A new UnitNumber is built on each read, so changing the returned object does not
                // change the fitter; assign the property to write back.
                return new UnitNumber(NativeMethods.GetConeX(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Only the internal native value of the UnitNumber is passed down.
                NativeMethods.SetConeX(fitter, value.GetInternal());
            }
        }
        /// <summary>Measured approximate y coordinate of the apex of the cone.</summary>
        public UnitNumber Y
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Same pattern as X: read the native value and wrap it in a fresh UnitNumber.
                return new UnitNumber(NativeMethods.GetConeY(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Writes the native Y value directly with no NotifyError check.
                NativeMethods.SetConeY(fitter, value.GetInternal());
            }
        }
        /// <summary>Measured approximate z coordinate of the apex of the cone.</summary>
        public UnitNumber Z
    {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Same wrap-on-read pattern as X and Y.
                return new UnitNumber(NativeMethods.GetConeZ(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Writes the native Z value with no error check.
                NativeMethods.SetConeZ(fitter, value.GetInternal());
            }
        }
        /// <summary>Angle of x axis of cone from optic axis.</summary>
        public UnitNumber Alpha
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // The angle comes back wrapped in UnitNumber, the same way as the coordinates.
                return new UnitNumber(NativeMethods.GetConeAlpha(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Sets the alpha angle on the native fitter.
                NativeMethods.SetConeAlpha(fitter, value.GetInternal());
            }
        }
        /// <summary>Angle of z axis of cone from optic axis.</summary>
        public UnitNumber Beta
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Read and wrapped in a fresh UnitNumber like the other parameters.
                return new UnitNumber(NativeMethods.GetConeBeta(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Passes the internal value of the UnitNumber to the native beta setter.
                NativeMethods.SetConeBeta(fitter, value.GetInternal());
            }
        }
        /// <summary>Angle of y axis of cone from optic axis.</summary>
        public UnitNumber Gamma
        {
            get
            {
                if (fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Wraps the native gamma value in a new UnitNumber.
                return new UnitNumber(NativeMethods.GetConeGamma(fitter));
            }
            set
            {
                if (this.fitter == null)
                    throw new System.ObjectDisposedException("SphereFitter has already been disposed.");
                // Writes the native gamma value with no error check afterwards.
                NativeMethods.SetConeGamma(fitter, value.GetInternal());
            }
        }
        #endregion
        #endregion
        #region --- Private Methods ---
        /// <summary>
        /// NotifyError reports whether the native fitter recorded a failure; if so, the exception
        /// object built by ThrowLastException is thrown from here.
        /// </summary>
        private unsafe void CheckError()
        {
            if (NativeMethods.NotifyError(fitter))
                throw NativeMethods.ThrowLastException(fitter);
        }

        #endregion
        /// <summary>
        /// The attribute allows corrupted-state exceptions to be handled on .NET Framework;
        /// try/finally keeps the call to base disposal.
        /// </summary>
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
                // In finally so base disposal runs regardless.
                base.Dispose(disposing);
            }
        }
    }
}
