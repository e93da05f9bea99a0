/*
 * Builds motion components from a configuration section: controllers come out as
 * CoordinatedMotionController instances, and axes as VirtualAxis instances tied to such a
 * controller, so callers create the controller first and pass it back in when creating its axes.
 */
using System;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Motion.Factory
{
    public class CoordinatedMotionFactory : IMotionFactory
    {
        #region IMotionFactory Members

        public IController CreateController(ConfigurationSection section, HardwareDeviceCollection devices)
        {
            return new CoordinatedMotionController(section, devices);
        }

        public IAxis CreateAxis(ConfigurationSection section, IController controller, HardwareDeviceCollection devices)
        {
            // The controller must be a CoordinatedMotionController, such as one returned by
            // CreateController; a non-null controller of any other type makes this cast throw
            // InvalidCastException.
            return new Ellalin.Metrology.Motion.VirtualAxis(section, (CoordinatedMotionController)controller);
        }

        public IAxisCoordinateSystem CreateCoordinateSystem(ConfigurationSection section, IAxisBase axisBase, HardwareDeviceCollection devices)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public IPendent CreatePendent(ConfigurationSection section, IController controller, HardwareDeviceCollection devices)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion
    }
}
