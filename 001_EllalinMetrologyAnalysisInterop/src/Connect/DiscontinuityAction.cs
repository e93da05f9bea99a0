using System;

namespace Ellalin.Metrology.Analysis.Interop.Connect
{
    /// <summary>
    /// This enumeration defines the actions to take after a discontinuity is encountered.
    /// Removing the region a particular discontinuous measurement point is in can speed 
    /// up connection while other events around elements, steps, or otherwise in highly 
    /// discontinuous regions.
    /// </summary>
    /// Consider a few cases where discontinuities are encountered with action specified.
    /// 1) Remove the regions with discontinuities to create regions with smooth boundaries.
    /// 2) Ignore the discontinuities and attempt to improve partial connections.
    [Serializable]
    public enum DiscontinuityAction
    {
        /// Remove the discontinuous regions during connection.
        Remove = 0,
		
        /// Ignore the discontinuities, but continue processing.
        Ignore,
    }
}
