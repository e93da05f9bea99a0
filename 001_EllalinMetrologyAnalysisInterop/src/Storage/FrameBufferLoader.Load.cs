/*
 * The load half of FrameBufferLoader: Dispose(bool) frees it once and clears the pointer;
 * LoadFromFile reads through the native core; the constructor allocates the native object, which
 * the release half frees.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class FrameBufferLoader
    {
        ~FrameBufferLoader()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = loader;
            loader = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        /// <summary>Loads the frames of a components file; the file reader belongs to the native storage core, which is not present.</summary>
        public void LoadFromFile(string fileName, FrameBuffer frameBuffer, IntMatrix2D peakFrameMat, IntMatrix2D contrastMat, ElementRes minimumElementRes, Window2D window)
        {
            if (loader == null) throw new ObjectDisposedException("FrameBufferLoader has already been disposed.");
            Ellalin.Metrology.Analysis.Core.StandIn.Native.NotPresent(loader);
            throw Module1.CreateStorageException(Ellalin.Metrology.Analysis.Core.StandIn.Native.StatusOf(loader));
        }

        public FrameBufferLoader()
        {
            loader = (global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader*)Module1.@new((ulong)sizeof(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader));
        }
    }
}
