/*
 * Supplies simulated motion objects so the program can run without hardware. It creates a plain
 * CAN controller and MockAxis instances whose units and default speeds come from the axis
 * configuration section. Coordinate systems are built by the CAN factory, and pendents are not
 * supported.
 */
using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Can;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Factory
{
    public class MockMotionFactory : IMotionFactory
    {
        private static readonly Common.Logging.ILog log =
            Common.Logging.LogManager.GetLogger(typeof(MockMotionFactory));

        #region IMotionFactory Members

        public IController CreateController(ConfigurationSection section,
            HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateController(Section section, " +
                    "HardwareDeviceCollection devices)");
            }
            // The section and devices are not read, and every call returns a new controller.
            return new CanMotionController();
        }

        public IAxis CreateAxis(ConfigurationSection section,
            IController controller, HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateAxis(Section section, " +
                    "IController contoller, HardwareDeviceCollection devices)");
            }
            // AxisConfiguration supplies the unit names, scalars and default motion values used
            // below.
            AxisConfiguration axisConfig = new AxisConfiguration(section);

            // Read the axis value from configuration section
            Byte val = 0;
            // NodeID is parsed as hexadecimal, so "1A" gives 26. A missing key leaves 0, while
            // text that is not hex or is above FF makes Convert.ToByte throw.
            string id = section.GetValue("NodeID");
            if (id != null)
            {
                val = Convert.ToByte(id, 16);
            }

            // Axis based on type
            MockAxis axis = new MockAxis(section.SectionId, val, Int32.MaxValue,
                Int32.MinValue, Int32.MaxValue, Int32.MaxValue,
                axisConfig.unitInfo.PhysicalPositionUnit,
                axisConfig.unitInfo.PhysicalPositionScalar,
                axisConfig.unitInfo.PhysicalVelocityUnit,
                axisConfig.unitInfo.PhysicalVelocityScalar,
                axisConfig.unitInfo.PhysicalAccelerationUnit,
                axisConfig.unitInfo.PhysicalAccelerationScalar);

            // Set default velocity if exists.
            if (!Double.IsNaN(axisConfig.defaultVelocity))
            {
                // A NaN default velocity means none was configured, so SetVelocity is skipped.
                axis.SetVelocity(axisConfig.defaultVelocity,
                    axisConfig.defaultVelocityUnit);
            }

            // Set default acceleration if exists.
            if (!Double.IsNaN(axisConfig.defaultAcceleration))
            {
                // Acceleration follows the same rule: it is applied only when the configured value
                // is not NaN.
                axis.SetAcceleration(axisConfig.defaultAcceleration,
                    axisConfig.defaultAccelerationUnit);
            }

            // The axis is returned as configured and is not attached to the controller argument,
            // which this method never reads.
            return axis;
        }

        public IAxisCoordinateSystem CreateCoordinateSystem(
            ConfigurationSection section, IAxisBase axisBase,
            HardwareDeviceCollection devices)
        {
            // Delegated to a new CanMotionFactory, so mock and CAN setups build coordinate systems
            // the same way.
            CanMotionFactory motionFactory = new CanMotionFactory();

            return motionFactory.CreateCoordinateSystem(section, axisBase, devices);
        }

        public IPendent CreatePendent(ConfigurationSection section,
            IController controller, HardwareDeviceCollection devices)
        {
            // Every call throws NotImplementedException, so a mock setup has no pendent.
            throw new NotImplementedException("The method or operation is not " +
                "implemented.");
        }

        #endregion
    }
}
