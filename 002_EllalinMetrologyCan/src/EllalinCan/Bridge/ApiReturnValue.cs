namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Defines status codes that can be returned by API calls made to the EllalinCAN interface.
    /// </summary>
    public enum ApiReturnValue
    {
        /// <summary>
        /// The state of the return value is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Operation returned some ok status.
        /// </summary>
        Ok = 1,

        /// <summary>
        /// Generic catch all for any number of errors.
        /// </summary>
        Error = -1,

        /// <summary>
        /// A connection to the resource has not been successfully established.
        /// </summary>
        NotConnected = -2,

        /// <summary>
        /// A resource timeout occurred locally before any underly resource could respond.
        /// </summary>
        Timeout = -3,

        /// <summary>
        /// The underlying CAN protocol failed to complete the desired transmission.
        /// </summary>
        Transmission = -4,

        /// <summary>
        /// The buffer provided by the caller to the method is not sufficiently large to hold
        /// the desired objects.
        /// </summary>
        BufferTooSmall = -5,

        /// <summary>
        /// The PDO exists by the underlying node but not the bridge.  Typically an indicator to
        /// register the PDO.
        /// </summary>
        NoPdo = -6,

        /// <summary>
        /// Error initializating the UDP socket.
        /// </summary>
        SocketInit = -100,

        /// <summary>
        /// Recieve socket timeout.
        /// </summary>
        SocketTimeout = -101
    }
}
