/*
 * The lifetime half of SurfaceEstimator: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Integration
{
    public unsafe partial class SurfaceEstimator
    {
        ~SurfaceEstimator()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = estimator;
            estimator = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public SurfaceEstimator()
        {
            estimator = (Ellalin.Metrology.Analysis.Core.Integration.SurfaceEstimator*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Integration.SurfaceEstimator));
        }
    }
}
