using System;

namespace Ellalin.Metrology.Analysis.Interop.Connect
{
    /// <summary>
    /// The connect type enumeration.
    /// This specified connect type is used to determine if an all brute force spider connection 
    /// or a more limited basic connection will be used.
    /// </summary>
    [Serializable]
    public enum ConnectionType
    {
        /// <summary>
        /// Perform a basic region connection. 
        /// This only considers a region's horizontal and vertical neighbors for connection.
        /// </summary>
        Basic,

        /// <summary>
        /// Perform a spider region connection. (Also known as diagonal or a high-order connection.)
        /// This considers a region's horizontal, vertical, and diagonal neighbors for connection.
        /// This is best for capturing oblique tilt fringes.
        /// </summary>
        Spider,
    }
}
