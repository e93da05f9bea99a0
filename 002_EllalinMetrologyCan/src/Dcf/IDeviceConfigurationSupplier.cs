/*
 * Supplies a DeviceConfiguration on request through its single method.
 */
namespace Ellalin.Metrology.Can.Dcf
{
    public interface IDeviceConfigurationSupplier
    {
        Configuration.DeviceConfiguration GetDeviceConfiguration();
    }
}
