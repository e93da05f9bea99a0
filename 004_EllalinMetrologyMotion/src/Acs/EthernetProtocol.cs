namespace Ellalin.Metrology.Motion.Acs
{
    /// <summary>
    /// Represents an ethernet protocol.
    /// </summary>
    public enum EthernetProtocol
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// UDP
        /// </summary>
        Dgram = 700,
        /// <summary>
        /// TCP/IP
        /// </summary>
        Stream = 701
    }
}
