/*
 * Holds a native cutoff-in-pixels object built from a unit value and a double or integer grid, and
 * releases it on disposal. Each constructor allocates native memory, builds the object in it and
 * turns a native error into an exception. Dispose(true) and the finalizer path both destroy the
 * object and then free its memory.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe class CutoffInPixels : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* cutoffInPixels;
        /// <summary>
        /// Shared error check for this object: reads the native last error and throws it as an
        /// exception.
        /// </summary>
        private void CheckError()
        {
            if (!cutoffInPixels->GetLastError().Success())
                throw cutoffInPixels->GetLastError().CreateException();
        }
        public CutoffInPixels(UnitNumber value, DoubleWindow2D data)
        {
            // Memory is allocated first and the object is then created in it by Create, so
            // construction has two steps that can each fail.
            Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* NativePtr = (Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels*)Ellalin.Metrology.Analysis.Core.interop.New(48ul);
            try
            {
                if (NativePtr != null)
                    cutoffInPixels = Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels.interop.Create(NativePtr, value.GetInternal(), data.GetInternalWin());
                else
                    cutoffInPixels = null;
            }
            catch
            {
                // If Create throws, the block from New is freed before the exception is rethrown,
                // so a failed construction does not keep the native memory.
                Ellalin.Metrology.Analysis.Core.interop.Delete(NativePtr);
                throw;
            }
            var t = cutoffInPixels;
            if (!t->GetLastError().Success())
            {
                var e = t->GetLastError().CreateException();
                ReleaseNative();
                cutoffInPixels = null;
                throw e;
            }
        }
        public CutoffInPixels(UnitNumber value, IntWindow2D data)
        {
            Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* NativePtr = (Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels*)Ellalin.Metrology.Analysis.Core.interop.New(48ul);
            try
            {
                if (NativePtr != null)
                    cutoffInPixels = Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels.interop.Create(NativePtr, value.GetInternal(), data.GetInternalWin());
                else
                    cutoffInPixels = null;
            }
            catch
            {
                Ellalin.Metrology.Analysis.Core.interop.Delete(NativePtr);
                throw;
            }
            var t = cutoffInPixels;
            if (!t->GetLastError().Success())
            {
                var e = t->GetLastError().CreateException();
                ReleaseNative();
                cutoffInPixels = null;
                throw e;
            }
        }
        /// <summary>
        /// Destroy runs before Delete, undoing Create and then New in reverse order.
        /// </summary>
        private void ReleaseNative()
        {
            var t = cutoffInPixels;
            if (t != null)
            {
                t->Destroy();
                Ellalin.Metrology.Analysis.Core.interop.Delete(t);
            }
        }
        private void ReleaseOnFinalize()
        {
            var t = cutoffInPixels;
            if (t != null)
            {
                t->Destroy();
                Ellalin.Metrology.Analysis.Core.interop.Delete(t);
            }
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(Boolean disposing)
        {
            // Both branches take the same destroy-then-delete steps, with the finalizer branch
            // going through ReleaseOnFinalize.
            if (disposing)
            {
                var t = cutoffInPixels;
                if (t != null)
                {
                    t->Destroy();
                    Ellalin.Metrology.Analysis.Core.interop.Delete(t);
                    cutoffInPixels = null;
                }
            }
            else
            {
                ReleaseOnFinalize();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
