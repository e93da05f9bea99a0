namespace Ellalin.Metrology.Instrument.Interfaces.Component
{
    /// <summary>
    /// A piece of instrument hardware that can be initialized, reset and shut down.
    /// </summary>
    public interface IHardwareDevice
    {
        /// <summary>Gets the numeric id of the device.</summary>
        int DeviceId { get; }

        /// <summary>Gets the id string of the device (its name in the configuration).</summary>
        string DeviceIdString { get; }

        /// <summary>Gets the current state of the device.</summary>
        HardwareDeviceState HardwareDeviceState { get; }

        /// <summary>Gets whether the device has been initialized.</summary>
        bool IsInitialized { get; }

        /// <summary>Initializes the device.</summary>
        void Initialize();

        /// <summary>Resets the device.</summary>
        void Reset();

        /// <summary>Shuts the device down.</summary>
        void Shutdown();
    }
}
