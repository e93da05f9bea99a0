using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// @brief
    /// ElementSize enumerates the allowed inferred interferogram data point sizes.
    [Serializable]
    public enum ElementSize
    {
        /// One byte; 8-bit data.
        Bytes8 = 1,

        /// Two bytes; 16-bit data.
        Bytes16 = 2,
    }
}
