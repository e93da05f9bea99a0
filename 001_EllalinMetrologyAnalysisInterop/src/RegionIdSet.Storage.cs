/*
 * The storage half of RegionIdSet: the native set of region matrices, handed to the region
 * statistics, and its release together with the region wrappers it handed out.
 */
using System;
using AnalysisCore = Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class RegionIdSet
    {
        public ref AnalysisCore.RegionIdSet GetInternal()
        {
            if (regionIDSet == null) throw new ObjectDisposedException("RegionIdSet has already been disposed.");
            return ref *regionIDSet;
        }

        private void ReleaseUnmanaged()
        {
            if (regions != null)
            {
                foreach (object region in regions) (region as IDisposable)?.Dispose();
                regions.Clear();
            }
            if (infoArray != null)
            {
                infoArray.Dispose();
                infoArray = null;
            }
            AnalysisCore.RegionIdSet* set = regionIDSet;
            regionIDSet = null;
            SetInternalWindow2D(null);
            if (set != null) Module1.delete(set);
        }
    }
}
