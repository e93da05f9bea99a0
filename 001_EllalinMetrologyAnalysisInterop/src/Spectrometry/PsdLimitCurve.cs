/*
 * Wraps a native PsdLimitCurve object that the constructor creates and that is freed exactly once,
 * through Dispose or the finalizer. CheckError turns an error recorded on the native error handler
 * into a managed exception.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Spectrometry;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Spectrometry
{
    public class PsdLimitCurve : IDisposable
    {
        unsafe Core.Spectrometry.PsdLimitCurve* psdLC;
        unsafe private void CheckError()
        {
            if (Module1.GetError(Module1.get_ErrorHandler(psdLC)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psdLC));
            }
        }
        public unsafe PsdLimitCurve()
        {
            // If new_PsdLimitCurve throws, constructed stays false and the finally block frees the
            // raw storage; if allocation returns null, psdLC ends up null.
            var memory = (Core.Spectrometry.PsdLimitCurve*)Module1.@new(40ul);
            Core.Spectrometry.PsdLimitCurve* __retVal = null;
            bool constructed = false;
            try
            {
                if (memory != null)
                {
                    __retVal = Module1.new_PsdLimitCurve(memory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(memory);
                }
            }
            psdLC = __retVal;
        }
        unsafe private void DestroyCore()
        {
            var psdLC_ = psdLC;
            if (psdLC_ != null)
            {
                Module1.delete_PsdLimitCurve(psdLC_);
                Module1.delete(psdLC_);
            }
            // The field is nulled outside the check, so it is null after this call whatever its
            // earlier value was.
            psdLC = null;
        }

        unsafe private void FinalizeCore()
        {
            var psdLC_ = psdLC;
            if (psdLC_ != null)
            {
                Module1.delete_PsdLimitCurve(psdLC_);
                Module1.delete(psdLC_);
            }
            psdLC = null;
        }

        /// <summary>
        /// Both branches free the native object in the same order, and the finalizer path goes
        /// through FinalizeCore. A second call finds psdLC null and does nothing.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                var psdLC_ = psdLC;
                if (psdLC_ != null)
                {
                    Module1.delete_PsdLimitCurve(psdLC_);
                    Module1.delete(psdLC_);
                }
                psdLC = null;
            }
            else
            {
                FinalizeCore();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // No finalization is needed once the native object has been freed.
            GC.SuppressFinalize(this);
        }
        ~PsdLimitCurve()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
    }
}
