/*
 * The signal half of DynaPhaseSignalElement: which signal data the native element holds; the
 * native storage core is not present, so it holds none; it wraps its native element as a
 * DataElement.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class DynaPhaseSignalElement
    {
        private bool GetHasAcquisitionMask(DynaPhaseDataType prefix) { return false; }
        private bool GetHasFrameBuffer(DynaPhaseDataType prefix) { return false; }
        private bool GetHasPhaseMap(DynaPhaseDataType prefix) { return false; }
        private bool GetHasQuadrantCheck(DynaPhaseDataType prefix) { return false; }
        private bool GetHasSyntheticNull(DynaPhaseDataType prefix) { return false; }

        internal DynaPhaseSignalElement(Ellalin.Metrology.Analysis.Core.Storage.DynaPhaseSignalElement* core)
            : base((Ellalin.Metrology.Analysis.Core.Storage.DataElement*)core)
        {
            this.core = core;
        }
    }
}
