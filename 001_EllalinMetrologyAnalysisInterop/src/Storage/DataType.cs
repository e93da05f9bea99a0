/*
 * Type codes for stored data; Blob is Int32.MinValue, the lowest int, below every other code.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public enum DataType // Zmx Compatible only!
    {
        Blob = Int32.MinValue,
        SystemCharacterization = 4,
        None = 0,
        Measurement = 1,
        Swli = 2,
        DynaPhaseSignal = 8
    }
}
