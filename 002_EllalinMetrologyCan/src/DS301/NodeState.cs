#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// State of the CAN Device.
    /// </summary>
    public enum NodeState
    {
        Unknown = -1,
        No = 0x00,
        Stopped = 0x01,
        Operational = 0x02,
        PreOperational = 0x03,
        Initializing = 0x04
    }
}
