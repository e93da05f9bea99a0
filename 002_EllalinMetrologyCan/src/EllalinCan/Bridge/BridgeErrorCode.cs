using System.Linq;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// An enumeration listing Can bus error codes reported by the internal Can controllers within the
    /// physical bridge devices.
    /// </summary>
    public enum BridgeErrorCode
    {
        /// <summary>
        /// There are no errors.
        /// </summary>
        None = 0,

        /// <summary>
        /// The controllers of the bridge card has encountered a passive error state.
        /// </summary>
        Passive = 1,

        /// <summary>
        /// The controllers of the bridge card has encountered a bus off error state.
        /// </summary>
        BusOff = 2,

        /// <summary>
        /// The operation of sending or receive a ping reply from the bridge failed.
        /// </summary>
        Ping = 3,
    }
}
