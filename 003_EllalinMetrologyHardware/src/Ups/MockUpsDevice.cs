/*
 * A fixed-response UPS device that ignores its configuration and device collection, always reports
 * itself connected and always reports AC as the current power source.
 */
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ups
{
    [ActivationFactory("Mock", false)]
    public class MockUpsDevice : HardwareDevice, IUpsDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MockUpsDevice"/> class.
        /// </summary>
        public MockUpsDevice(ConfigurationSection configuration, HardwareDeviceCollection devices)
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// No device is queried, so callers that branch on the power source will only ever take the
        /// AC path.
        /// </summary>
        public PowerSource GetCurrentPowerSource()
        {
            return PowerSource.AC;
        }
    }
}
