namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Specifies a type of NMT command that can be sent to a CAN Device.
    /// </summary>
    public enum NmtCommand
    {
        Invalid = 0,
        Start = 1,
        Stop = 2,
        PreOperational = 3,
        Reset = 4,
        ResetCommunication = 5
    }
}
