/*
 * Wraps a native SpectralRmsContribution object that the constructor creates and that is released
 * through Dispose or the finalizer. Its text form comes from the Rms value, which ToString reads
 * and then disposes, so each call creates and releases one UnitNumber.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Spectrometry;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Spectrometry
{
    public partial class SpectralRmsContribution : IDisposable
    {
        /// <summary>
        /// Owned native object; it is set to null once freed, so later release calls skip it.
        /// </summary>
        unsafe Core.Spectrometry.SpectralRmsContribution* rms;
        unsafe private void CheckError()
        {
            if (Module1.GetError(Module1.get_ErrorHandler(rms)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(rms));
            }
        }
        public unsafe SpectralRmsContribution()
        {
            // Construction runs inside try/finally, so if new_SpectralRmsContribution throws, the
            // raw storage is freed rather than leaked.
            var memory = (Core.Spectrometry.SpectralRmsContribution*)Module1.@new(112ul);
            Core.Spectrometry.SpectralRmsContribution* __retVal = null;
            bool constructed = false;
            try
            {
                if (memory != null)
                {
                    __retVal = Module1.new_SpectralRmsContribution(memory);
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
            rms = __retVal;
        }
        unsafe private void DestroyCore()
        {
            var rms_ = rms;
            if (rms_ != null)
            {
                // delete_SpectralRmsContribution runs on the object before delete frees its
                // storage.
                Module1.delete_SpectralRmsContribution(rms_);
                Module1.delete(rms_);
                rms = null;
            }
        }

        unsafe private void FinalizeCore()
        {
            var rms_ = rms;
            if (rms_ != null)
            {
                Module1.delete_SpectralRmsContribution(rms_);
                Module1.delete(rms_);
                rms = null;
            }
        }

        public override string ToString()
        {
            // The UnitNumber from Rms is formatted first and disposed afterwards, so the string is
            // taken while its native value is still alive.
            UnitNumber rmsNumber = Rms;
            string result = rmsNumber.ToString();
            if (rmsNumber != null) rmsNumber.Dispose();
            return result;
        }
        /// <summary>
        /// When disposing is true, the object is released directly; false comes from the finalizer
        /// and goes through FinalizeCore, which frees in the same order.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                var rms_ = rms;
                if (rms_ != null)
                {
                    Module1.delete_SpectralRmsContribution(rms_);
                    Module1.delete(rms_);
                    rms = null;
                }
            }
            else
            {
                FinalizeCore();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~SpectralRmsContribution()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
    }
}
