/*
 * Declares a factory that builds motion components, each from a configuration section and a
 * hardware device collection; axes and pendents also take an IController, so one must exist before
 * they are created.
 */
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;
namespace Ellalin.Metrology.Motion.Factory
{
    /// <summary>
    /// Provides methods for creating objects that implement an IController or IAxis interface.
    /// </summary>
    public interface IMotionFactory
    {
        IController CreateController(ConfigurationSection section, HardwareDeviceCollection devices);
        IAxis CreateAxis(ConfigurationSection section, IController controller, HardwareDeviceCollection devices);
        /// <summary>
        /// Builds on an IAxisBase instead of a controller.
        /// </summary>
        IAxisCoordinateSystem CreateCoordinateSystem(ConfigurationSection section, IAxisBase axisBase, HardwareDeviceCollection devices);
        IPendent CreatePendent(ConfigurationSection section, IController controller, HardwareDeviceCollection devices);
    }
}
