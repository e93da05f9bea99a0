using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// FrameAverages enumerates the allowed fixed and variable size frame buffer averages.
    /// </summary>
    [Serializable]
    public enum FrameAverages
    {
        /// <summary>
        /// A 16 frame deep frame buffer.
        /// </summary>
        Average16 = 16,

        /// <summary>
        /// A 8 frame deep frame buffer.
        /// </summary>
        Average8 = 8,

        /// <summary>
        /// A 6 frame deep frame buffer.
        /// </summary>
        Average6 = 6,

        /// <summary>
        /// A frame buffer of varying length.
        /// </summary>
        AverageNone = 1,
    }
}
