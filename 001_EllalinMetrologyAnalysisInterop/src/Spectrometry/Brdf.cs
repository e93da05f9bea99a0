/*
 * Holds a pointer to a native Brdf object and frees it when disposed, turning any error recorded
 * on the native error handler into a managed exception.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Spectrometry;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Spectrometry
{
    public class Brdf : IDisposable
    {
        unsafe Core.Spectrometry.Brdf* coreObj;
        unsafe private void DestroyCore()
        {
            var coreobj_ = coreObj;
            if (coreobj_ != null)
            {
                // delete_Brdf is called on the object before delete frees its storage; the field
                // is then nulled so a repeated Dispose finds nothing to free.
                Module1.delete_Brdf(coreobj_);
                Module1.delete(coreobj_);
            }
            coreObj = null;
        }

        unsafe private void CheckError()
        {
            if (Module1.GetError(Module1.get_ErrorHandler(coreObj)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(coreObj));
            }
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                var coreobj_ = coreObj;
                if (coreobj_ != null)
                {
                    Module1.delete_Brdf(coreobj_);
                    Module1.delete(coreobj_);
                }
                coreObj = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already freed the native object, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
