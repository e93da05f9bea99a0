/*
 * Holds a pointer to a native CylinderFitter, along with a helper that turns a recorded native
 * error into a thrown exception. Dispose clears the pointer and then always calls base disposal.
 */
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Core.Fitting;
namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class CylinderFitter : FitBase
    {
        #region --- Internal interface ---

        /// <summary>
        /// Native cylinder fitter handle; null marks the wrapper as disposed.
        /// </summary>
        unsafe Ellalin.Metrology.Analysis.Core.Fitting.CylinderFitter* fitter = null;
        private unsafe void CheckError()
        {
            // NotifyError reports whether a native failure was recorded; if so, the exception
            // built by ThrowLastException is thrown here.
            if (NativeMethods.NotifyError(fitter))
                throw NativeMethods.ThrowLastException(fitter);
        }

        #endregion
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Drops this class's handle before the base class disposes.
                fitter = null;
            }
            finally
            {
                // Runs in finally so base disposal is never skipped.
                base.Dispose(disposing);
            }
        }
    }
}
