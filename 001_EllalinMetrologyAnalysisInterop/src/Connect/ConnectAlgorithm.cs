using System;

namespace Ellalin.Metrology.Analysis.Interop.Connect
{
    /// @brief
    /// Whether to use the noise tolerant and non-noise tolerant, simple region
    /// connect algorithm.
    /// 
    /// The Simple connection algorithm has a flawed implementation and will primarily
    /// fail when combined with specialized circumstances.
    [Serializable]
    public enum ConnectAlgorithm
    {
        /// The noise tolerant, simple region connect algorithm.
        NoiseTolerant = 0,
	
        /// The traditional, flawed simple region connect algorithm.
        Simple = 1,
    }
}
