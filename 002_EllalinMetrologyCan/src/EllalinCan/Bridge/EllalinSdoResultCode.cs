namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// A code applied to a Sdo object to describe the result of a previous operation.
    /// </summary>
    public enum EllalinSdoResultCode
    {
        /// <summary>
        /// No operation has been requested.
        /// </summary>
        None = 0,

        /// <summary>
        /// Timeout while reading or writing an SDO.
        /// </summary>
        Timeout = -3,

        /// <summary>
        /// SDO read/write operation succeeded.
        /// </summary>
        Ok = 1,

        /// <summary>
        /// Server (remote node) aborted SDO transfer.
        /// </summary>
        ServerAbort = 3,

        /// <summary>
        /// Client (local CAN interface) aborted SDO transfer.
        /// </summary>
        ClientAbort = 4
    }
}
