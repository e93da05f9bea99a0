namespace Ellalin.Metrology.Instrument.Interfaces.Component
{
    /// <summary>
    /// The state a hardware device reports. Uninitialized is the state of a new device; every
    /// other value counts as initialized. UnInitialized and NotInitialized are other spellings
    /// of Uninitialized.
    /// </summary>
    public enum HardwareDeviceState
    {
        Uninitialized = 0,
        UnInitialized = Uninitialized,
        NotInitialized = Uninitialized,
        Initialized = 1,
        InitializationComplete,
        Configured,
        Connected,
        Disconnected,
        Ready,
        Up,
        On,
        Off,
        Normal,
        Operational,
        Available,
        AvailableAndOnline,
        Enabled,
        Disabled,
        DeviceLevelsFull,
        LowPower,
        PoweredOffIdle,
        Stopped,
        Shutdown,
        Error,
        ErrorsPresent
    }
}
