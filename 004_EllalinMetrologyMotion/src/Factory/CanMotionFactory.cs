namespace Ellalin.Metrology.Motion.Factory
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Ellalin.Metrology.Can;
    using Ellalin.Metrology.Can.DS402;
    using Ellalin.Metrology.Can.Network;
    using Ellalin.Metrology.Can.Device;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;
    using Ellalin.Metrology.Motion.Can;
    using Ellalin.Metrology.Motion.Interfaces;

    /// <summary>
    ///  Factory is used to create motion controller and axis with configuration.
    /// </summary>
    public class CanMotionFactory : IMotionFactory
    {
        #region const variables
        /// <summary>
        /// The axis node id.
        /// </summary>
        private static readonly string AxisNodeId = "NodeID";

        /// <summary>
        /// The axis node SID.
        /// </summary>
        private static readonly string AxisNodeSId = "NodeSID";

        /// <summary>
        /// The CAN network SID.
        /// </summary>
        private static readonly string AxisNetworkIdString = "NetworkID";

        /// <summary>
        /// The coordinate system id.
        /// </summary>
        private static readonly string CoordinateSystemId = "CoordinateSystemID";

        /// <summary>
        /// The coordinate system unit.
        /// </summary>
        private static readonly string CoordinateSystemUnit = "Units";

        /// <summary>
        /// The coordinate system minimize position.
        /// </summary>
        private static readonly string CoordinateSystemMin = "Min";

        /// <summary>
        /// The Coordinate system maximize position.
        /// </summary>
        private static readonly string CoordinateSystemMax = "Max";

        /// <summary>
        /// The coordinate system zero position.
        /// </summary>
        private static readonly string CoordinateSystemZero = "Zero";

        /// <summary>
        /// The coordinate system inverted.
        /// </summary>
        private static readonly string CoordinateSystemInvert = "Invert";

        /// <summary>
        /// Indentifier string for the joystick node ID SIDs.
        /// </summary>
        private static readonly string JoystickNodeSID = "JoystickSID_{0}";

        /// <summary>
        /// String name used in config file to set enabled on initialize.
        /// </summary>
        private static readonly string EnabledOnInitialize = "EnabledOnInitialize";

        /// <summary>
        /// The default position value.
        /// </summary>
        private static readonly double CoordinateSystemZero_Default = 0.0;

        /// <summary>
        /// The default invert setting.
        /// </summary>
        private static readonly bool CoordinateSystemInvert_Default = false;
        #endregion

        /// <summary>
        /// The log object.
        /// </summary>
        private static readonly Ellalin.Metrology.Common.Logging.ILog log = Ellalin.Metrology.Common.Logging.LogManager.GetLogger(typeof(CanMotionFactory));

        /// <summary>
        /// Gets the format information.
        /// </summary>
        private static readonly NumberFormatInfo numberFormatInfo = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// Create the motion controller.
        /// </summary>
        /// <param name="section">
        /// The section from configuration file.
        /// </param>
        /// <param name="devices">
        /// All the device collection.
        /// </param>
        /// <returns>
        /// The new created IController interface.
        /// </returns>
        public IController CreateController(ConfigurationSection section, HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateController(Section section, HardwareDeviceCollection devices)");
            }
         
            return new CanMotionController();
        }

        /// <summary>
        /// Create Axis with configure.
        /// </summary>
        /// <param name="section">
        /// The section from configuration file.
        /// </param>
        /// <param name="controller">
        /// The controller created before.
        /// </param>
        /// <param name="devices">
        /// All the device collection.
        /// </param>
        /// <returns>
        /// The new created IAxis interface.
        /// </returns>
        public IAxis CreateAxis(ConfigurationSection section, IController controller, HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateAxis(Section section, IController contoller, HardwareDeviceCollection devices)");
            }

            // test for arguments
            if (object.ReferenceEquals(null, section))
            {
                throw new ArgumentNullException("section");
            }

            if (object.ReferenceEquals(null, devices))
            {
                throw new ArgumentNullException("devices");
            }

            string value = section.GetValue(AxisNetworkIdString);
            if (null == value)
            {
                throw new ParameterNotFoundException(AxisNetworkIdString);
            }

            string idString = value;
            CanOpenNetwork network = null;

            foreach (IHardwareDevice device in devices)
            {
                if (null != device.DeviceIdString && 0 == string.Compare(device.DeviceIdString, idString, true))
                {
                    // if not a CanOpenNetwork, this will make it null
                    network = device as CanOpenNetwork;
                    break;
                }
            }

            if (object.ReferenceEquals(null, network))
            {
                string msg = string.Format("Cannot find CAN network ({0}) in the device collection.", value);
                throw new MotionException(msg);
            }

            // the axis network exists
            DS402Device canNode;
            byte nodeNumber = 0;

            // create axis
            // first determine if it is an SID or value
            value = section.GetValue(AxisNodeId);

            if (null == value)
            {
                // does the NodeSID exist
                string nodeSID = section.GetValue(AxisNodeSId);
                if (null == nodeSID)
                {
                    throw new ParameterNotFoundException(AxisNodeId);
                }

                // get the network device using the string
                canNode = network.GetCanNode(nodeSID) as DS402Device;

                // make sure the uid is correct
                if (object.ReferenceEquals(null, canNode))
                {
                    throw new MotionException(
                        string.Format("CAN node {0} is not a DS402 device.", nodeSID));
                }
            }
            else
            {
                // convert as a hex value
                nodeNumber = Convert.ToByte(value, 16);
                canNode = network.GetCanNode(nodeNumber) as DS402Device;

                // make sure the uid is correct
                if (object.ReferenceEquals(null, canNode))
                {
                    throw new MotionException(
                        "CAN node 0x" + nodeNumber.ToString("X", numberFormatInfo) + " is not a DS402 device.");
                }
            }

            AxisConfiguration axisConfig = new AxisConfiguration(section);

            // create the axis
            CanAxis axis = new CanAxis(canNode, nodeNumber, section.SectionId, section.Name, axisConfig.unitInfo);

            // set maximum velocity and acceleration and unit.
            if (false == double.IsNaN(axisConfig.maxVelocity)
                && AxisUnitInfo.IsValidMotorVelocityUnit(axisConfig.maxVelocityUnit))
            {
                axis.SetMaxVelocity(axisConfig.maxVelocity, axisConfig.maxVelocityUnit);
            }

            if (false == double.IsNaN(axisConfig.maxAcceleration)
                && AxisUnitInfo.IsValidMotorAccelerationUnit(axisConfig.maxAccelerationUnit))
            {
                axis.SetMaxAcceleration(axisConfig.maxAcceleration, axisConfig.maxAccelerationUnit);
            }

            // Set default velocity, acceleration and the unit if they are not Nan.
            if (false == double.IsNaN(axisConfig.defaultVelocity))
            {
                axis.DefaultVelocity = axis.VelocityConverter.ConvertToBaseUnit(
                    axisConfig.defaultVelocity, axisConfig.defaultVelocityUnit);
                axis.SetVelocity(axisConfig.defaultVelocity, axisConfig.defaultVelocityUnit);
            }

            if (false == double.IsNaN(axisConfig.defaultAcceleration))
            {
                axis.DefaultAcceleration = axis.AccelerationConverter.ConvertToBaseUnit(
                    axisConfig.defaultAcceleration, axisConfig.defaultAccelerationUnit);
                axis.SetAcceleration(axisConfig.defaultAcceleration, axisConfig.defaultAccelerationUnit);
            }

            // Set home offset if it is necessary.
            if (!double.IsNaN(axisConfig.homeOffset))
            {
                axis.SetHomeOffset(axisConfig.homeOffset, axisConfig.homeOffsetUnit);
            }

            return axis;
        }

        /// <summary>
        /// Create Axis coordinate system.
        /// </summary>
        /// <param name="section">
        /// The configuration section of the device.
        /// </param>
        /// <param name="axisBase">
        /// The base motion object.
        /// </param>
        /// <param name="devices">
        /// All the device collection.
        /// </param>
        /// <returns>
        /// The new created IAxisCoordinateSystem interface.
        /// </returns>
        public IAxisCoordinateSystem CreateCoordinateSystem(
            ConfigurationSection section, IAxisBase axisBase, HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateCoordinateSystem(Section section, IAxisBase axisBase, HardwareDeviceCollection devices)");
            }

            if (object.ReferenceEquals(null, section))
            {
                throw new ArgumentNullException("section");
            }

            if (object.ReferenceEquals(null, axisBase))
            {
                throw new ArgumentNullException("axisBase");
            }

            string value = section.GetValue(CoordinateSystemId);
            if (null == value)
            {
                throw new ParameterNotFoundException(CoordinateSystemId);
            }

            int coordinateId = Convert.ToByte(value, 16);

            value = section.GetValue(CoordinateSystemUnit);
            if (null == value)
            {
                throw new ParameterNotFoundException(CoordinateSystemUnit);
            }

            Ellalin.Metrology.Analysis.Interop.Unit unit = AxisConfiguration.ParseUnit(value, true);
            if (false == AxisUnitInfo.IsValidMotorPositionUnit(unit))
            {
                throw new MotionException(CoordinateSystemUnit + "(" + value + ") is not a valid motor unit.");
            }

            double zero = CoordinateSystemZero_Default;
            value = section.GetValue(CoordinateSystemZero);
            if (null != value)
            {
                zero = Convert.ToDouble(value, numberFormatInfo);
            }

            double minPosition = double.NaN;
            value = section.GetValue(CoordinateSystemMin);
            if (null != value)
            {
                minPosition = Convert.ToDouble(value, numberFormatInfo);
            }

            double maxPosition = double.NaN;
            value = section.GetValue(CoordinateSystemMax);
            if (null != value)
            {
                maxPosition = Convert.ToDouble(value, numberFormatInfo);
            }

            bool invert = CoordinateSystemInvert_Default;
            value = section.GetValue(CoordinateSystemInvert);
            if (null != value)
            {
                invert = Convert.ToBoolean(value);
            }

            // create the coordinate system
            IAxisCoordinateSystem axisCS = new AxisCoordinateSystem(
                axisBase, coordinateId, section.SectionId, section.Name, unit);

            axisCS.SetRange(zero, minPosition, maxPosition, invert);

            return axisCS;
        }

        /// <summary>
        /// Create pendent.
        /// </summary>
        /// <param name="section">
        /// The configuration section of device.
        /// </param>
        /// <param name="controller">
        /// The controller created before.
        /// </param>
        /// <param name="devices">
        /// All the device collection.
        /// </param>
        /// <returns>
        /// The new created IPendent interface.
        /// </returns>
        public IPendent CreatePendent(ConfigurationSection section, IController controller, HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CreateCoordinateSystem(Section section, IController controller, HardwareDeviceCollection devices)");
            }

            if (object.ReferenceEquals(null, section))
            {
                throw new ArgumentNullException("section");
            }

            if (object.ReferenceEquals(null, controller))
            {
                throw new ArgumentNullException("controller");
            }

            if (object.ReferenceEquals(null, devices))
            {
                throw new ArgumentNullException("devices");
            }

            List<IJoystick> joystickList = new List<IJoystick>();

            // Try for joysticks on this CAN network
            int joystickNumber = 1;
            for (; ; )
            {
                // Form the SID template
                string sid = string.Format(JoystickNodeSID, joystickNumber);

                // Retrieve the device
                // null reference is expected to work, hence "as" instead of direct cast

                string joystickID = section.GetValue(sid);
                if (joystickID == null)
                {
                    break;
                }

                Joystick joystick = devices[joystickID] as Joystick;
                if (joystick == null)
                {
                    // Device definition found, but incorrect device type
                    if (log.IsInfoEnabled)
                    {
                        log.InfoFormat(
                            "The SID \"{0}\" is not a valid CAN Joystick device",
                            joystickID);
                    }
                }
                else
                {
                    if (joystick.HardwareDevices == null)
                    {
                        joystick.HardwareDevices = devices;
                    }

                    // Construct a new joystick object
                    CanJoystick canJoystick = new CanJoystick(joystick);

                    // Add it to the collection
                    joystickList.Add(canJoystick);
                }

                // Prepare to construct next object
                joystickNumber++;
            }

            bool configEnabledOnInitialize = section.GetValue(EnabledOnInitialize, true);

            IJoystick[] joysticks = new IJoystick[joystickList.Count];

            joystickList.CopyTo(joysticks);

            CanPendent axisPendent = new CanPendent(joysticks, configEnabledOnInitialize, devices);

            return axisPendent;
        }
    }
}
