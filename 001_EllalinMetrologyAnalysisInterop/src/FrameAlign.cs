using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// FrameAlign enumerates the allowed frame alignment values.
    /// </summary>
    [Serializable]
    public enum FrameAlign
    {
        /// <summary>
        /// Calculations are not capable of operating on different coordinate systems.
        /// It is up to the caller to ensure that the inputs and outputs are correctly aligned.
        /// </summary>
        None = 0,

        /// <summary>
        /// Refer to a frame that is 33x33 pixels.
        /// </summary>
        AlignOut = 1,

        /// <summary>
        /// Refer to a frame that is 32x32 pixels.
        /// </summary>
        AlignIn = 2,
    }
}
