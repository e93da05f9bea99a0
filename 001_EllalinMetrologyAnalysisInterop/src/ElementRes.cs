using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// @brief
    /// ElementRes enumerates the allowed element data point sizes.
    /// It is up to the caller to maintain consistency between the elemement resolution and the element size.
    [Serializable]
    public enum ElementRes
    {
        /// 16-bit data.
        Resolution16 = 16,

        /// 14-bit data.
        Resolution14 = 14,

        /// 12-bit data.
        Resolution12 = 12,

        /// 10-bit data.
        Resolution10 = 10,

        /// 8-bit data.
        Resolution8 = 8,
    }
}
