/*
 * The construction half of SysCharElement: it wraps its native element as a DataElement.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class SysCharElement
    {
        internal SysCharElement(Ellalin.Metrology.Analysis.Core.Storage.SysCharElement* core)
            : base((Ellalin.Metrology.Analysis.Core.Storage.DataElement*)core)
        {
            this.core = core;
        }
    }
}
