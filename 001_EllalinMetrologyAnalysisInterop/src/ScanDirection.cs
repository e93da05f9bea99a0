using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// ScanDirection enumerates the allowed interferogram scan direction.
    /// </summary>
    [Serializable]
    public enum ScanDirection
    {
        /// <summary>
        /// Scanning direction is bottom up increasing in z.
        /// </summary>
        BottomUp = 1,

        /// <summary>
        /// Scanning direction is top down decreasing in z.
        /// </summary>
        TopDown = -1,
    }
}
