/*
 * The storage half of RegionIdMatrix2D: an int matrix of region ids held by a native region
 * matrix; its data window is the matrix itself.
 */
using System;
using AnalysisCore = Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class RegionIdMatrix2D
    {
        public RegionIdMatrix2D() : this(0, 0) { }

        public RegionIdMatrix2D(int width, int height)
        {
            regionMatrix = (AnalysisCore.RegionIdMatrix2D*)Native.Alloc(sizeof(AnalysisCore.RegionIdMatrix2D));
            // Both window origin offsets are 0, so a width by height request, for example 4 by 3,
            // yields a 4 by 3 matrix.
            Matrices.Resize(&regionMatrix->Mat, 0, 0, width, height);
            // The native record itself is passed as the window, so the data window spans the whole
            // matrix.
            SetWindowInternal((AnalysisCore.IntWindow2D*)regionMatrix, false);
        }

        public RegionIdMatrix2D(OnDisposing onDisposing) : this()
        {
            // Stored after this() has allocated; ReleaseUnmanaged invokes it once.
            this.onDisposing = onDisposing;
        }

        public AnalysisCore.RegionIdMatrix2D* GetInternalMat()
        {
            if (regionMatrix == null) throw new ObjectDisposedException("RegionIdMatrix2D has already been disposed.");
            return regionMatrix;
        }

        public bool IsSharedMemory { get { return false; } }

        public string SharedName { get { return null; } }

        private void ReleaseUnmanaged()
        {
            AnalysisCore.RegionIdMatrix2D* m = regionMatrix;
            // Clearing the field first makes a second release a no-op and makes GetInternalMat
            // throw from then on.
            regionMatrix = null;
            if (m != null)
            {
                // This runs before Matrices.Free, so the handler is called while the native data
                // is still allocated.
                if (onDisposing != null) onDisposing(this);
                Matrices.Free(&m->Mat);
            }
        }
    }
}
