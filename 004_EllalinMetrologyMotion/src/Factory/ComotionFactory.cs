/*
 * Builds motion components from configuration sections: controllers and axes come from the
 * Comotion types, while coordinate systems and pendents are handed to a new CanMotionFactory on
 * each call. Each method logs its entry at debug level before doing its work.
 */
using System;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Can;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Factory
{
    public class ComotionFactory : IMotionFactory
    {
        /// <summary>
        /// One logger shared by all instances; debug entries are written only when debug logging is
        /// on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ComotionFactory));

        public IController CreateController(
            ConfigurationSection section, HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateController(Section section, HardwareDeviceCollection devices)");
            }

            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            // A null device collection is allowed here and only skips this pass; each Joystick
            // found gets a reference to the whole collection before the controller is built.
            if (devices != null)
            {
                foreach (var device in devices)
                {
                    var joystick = device as Ellalin.Metrology.Can.Device.Joystick;
                    if (joystick != null)
                    {
                        joystick.HardwareDevices = devices;
                    }
                }
            }

            // Only the section reaches the controller; the devices are not passed on.
            ComotionController controller = new ComotionController(section);
            return controller;
        }

        public IAxis CreateAxis(
            ConfigurationSection section,
            IController controller,
            HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateAxis(Section section, IController contoller, HardwareDeviceCollection devices)");
            }

            if (ReferenceEquals(null, section))
            {
                throw new ArgumentNullException("section");
            }

            // Unlike CreateController, creating an axis requires the device collection, which the
            // configuration object holds.
            if (ReferenceEquals(null, devices))
            {
                throw new ArgumentNullException("devices");
            }

            // The configuration is loaded from the section before the axis is created, so the axis
            // receives it already filled.
            ComotionAxisConfiguration config = new ComotionAxisConfiguration(devices);
            config.Load(section);
            return new ComotionAxis(config);
        }

        public IAxisCoordinateSystem CreateCoordinateSystem(
            ConfigurationSection section,
            IAxisBase axisBase,
            HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateCoordinateSystem(Section section, IAxisBase axisBase, HardwareDeviceCollection devices)");
            }

            // No arguments are checked here; any validation is left to CanMotionFactory.
            IMotionFactory tempIMotionFactory = new CanMotionFactory();
            return tempIMotionFactory.CreateCoordinateSystem(section, axisBase, devices);
        }

        public IPendent CreatePendent(
            ConfigurationSection section,
            IController controller,
            HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateCoordinateSystem(Section section, IController controller, HardwareDeviceCollection devices)");
            }

            return new CanMotionFactory().CreatePendent(section, controller, devices);
        }
    }
}
