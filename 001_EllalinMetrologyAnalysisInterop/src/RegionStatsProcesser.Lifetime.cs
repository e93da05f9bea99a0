/*
 * The lifetime half of RegionStatsProcesser: the managed region record is disposed with the
 * processor, and the native processor is freed once; the constructor allocates the native object,
 * which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class RegionStatsProcesser
    {
        private void DisposeManagedObjects()
        {
            if (regionData != null)
            {
                regionData.Dispose();
                regionData = null;
            }
            DisposeInternalObject();
        }

        private void DisposeInternalObject()
        {
            void* native = data;
            data = null;
            if (native != null) Module1.delete(native);
        }

        public RegionStatsProcesser()
        {
            data = (Core.RegionStatsProcesser*)Module1.@new((ulong)sizeof(Core.RegionStatsProcesser));
            disposingCallback = new OnDisposing(ObjectDisposing);
        }
    }
}
