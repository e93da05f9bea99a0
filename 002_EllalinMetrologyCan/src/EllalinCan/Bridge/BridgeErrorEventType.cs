using System.Linq;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// An enumeration of all known BridgeError event types.
    /// </summary>
    /// <remarks>
    /// This enumeration describes how a resulting BridgeErrorReceivedEventArgs must be interpreted.
    /// </remarks>
    public enum BridgeErrorEventType
    {
        /// <summary>
        /// There are no current bridge errors.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates the error represents generic issues found in the CANbus.
        /// </summary>
        BridgeError = 1,

        /// <summary>
        /// Represents an emergency error from a device on the bus.
        /// </summary>
        NodeError = 2,

        /// <summary>
        /// Represents an error that resulted from a local node restart following a network
        /// guard heart beat event.
        /// </summary>
        NodeGuardHeartBeat = 3
    }
}
