namespace Ellalin.Metrology.Hardware
{
    /// <summary>
    /// All possible states of the MESC
    /// </summary>
    public enum HardwareState
    {
        Uninitialized,
        PreOperational,
        Operational,
        Stopped,
        Shutdown 
    }
}
