/*
 * Holds a native JMatrix pointer and turns errors recorded on its error handler into managed
 * exceptions; Dispose runs Dispose(true) and then suppresses finalization.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Fourier;

namespace Ellalin.Metrology.Analysis.Interop.Fourier
{
    public partial class JMatrix : IDisposable
    {
        unsafe Core.Fourier.JMatrix* jMatrix;
        unsafe private void CheckError()
        {
            if (Module1.GetError(Module1.get_ErrorHandler(jMatrix)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(jMatrix));
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
