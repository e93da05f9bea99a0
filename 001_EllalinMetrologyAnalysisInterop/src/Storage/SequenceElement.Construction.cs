/*
 * The construction half of SequenceElement: it wraps its native element as a DataElement.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class SequenceElement
    {
        internal SequenceElement(Ellalin.Metrology.Analysis.Core.Storage.SequenceElement* core)
            : base((Ellalin.Metrology.Analysis.Core.Storage.DataElement*)core)
        {
            this.core = core;
        }
    }
}
