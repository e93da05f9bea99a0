namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// How the PDO packets are sent from the CAN Device.
    /// </summary>
    public enum PdoTransmissionMode
    {
        None = 0x00,
        SynchronousOnChange = 0x01,
        Synchronous = 0x02,
        SynchronousOnRequest = 0x03,
        AsynchronousOnRequest = 0x04,
        Asynchronous = 0x05
    }
}
