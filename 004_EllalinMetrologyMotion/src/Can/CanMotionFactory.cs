/*
 * Builds motion controllers for a CANopen network: an empty one, one filled with mock axes, or one
 * described by a configuration file or section. The configuration route opens the "Motion" section
 * and turns each child of its "Axes" section into an axis bound to a DS402 device on the network.
 * For each axis it reads unit and scale settings, then attaches a flattened list of coordinate
 * systems built recursively from nested sections. Every member is static, and the only shared
 * state is the read-only logger, number format and section-name fields. A node that cannot be
 * resolved skips its axis, while malformed values throw and abort the whole build.
 */
using System;
using System.Globalization;
using System.IO;

using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// Static factory whose overloads layer on each other: file, then section, then per-axis
    /// section, then the device-level MakeAxis overloads.
    /// </summary>
    public sealed class CanMotionFactory
    {
        #region Constructors

        /// <summary>
        /// The private constructor blocks instantiation, since every member is static.
        /// </summary>
        private CanMotionFactory()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a controller with no axes attached.
        /// </summary>
        public static IController MakeController()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("MakeController()");
            }

            return new CanMotionController();
        }

        /// <summary>
        /// Adds one MockAxis per index, labelled with its index. For example, axisCount 3 gives
        /// labels "0", "1" and "2". Zero or a negative count skips the loop and yields an empty
        /// controller.
        /// </summary>
        public static IController MakeController(int axisCount)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("MakeController(" + axisCount.ToString(numberFormatInfo) + ")");
            }

            var controller = new CanMotionController();

            for (int i = 0; i < axisCount; i++)
            {
                controller.Axes.Add(new MockAxis(i.ToString(numberFormatInfo)));
            }

            return controller;
        }

        public static IController MakeController(
            string fileName,
            CanOpenNetwork network)
        {
            // Checks the argument before touching the file system, so a null name reports the
            // argument rather than a missing file.
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(
                    string.Format("Cannot file the file \"{0}\"", fileName), fileName);
            }

            // Read configuration settings.
            var configurationSettings = new ConfigurationSettings(fileName);
            // If the file has no "Motion" section and this returns null, the section overload
            // below rejects it with ArgumentNullException.
            var motionSection = configurationSettings.GetSection(
                MotionControllerSectionName);
            return MakeController(motionSection, network);
        }

        public static IController MakeController(
            ConfigurationSection motionSection,
            CanOpenNetwork network)
        {
            // The static object.Equals(null, x) is true only when x is a null reference, so any ==
            // overloads on these types are bypassed.
            if (Equals(null, motionSection))
            {
                throw new ArgumentNullException("motionSection");
            }

            if (Equals(null, network))
            {
                throw new ArgumentNullException("network");
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat(
                    "MakeController - section: {0}; network: {1}",
                    motionSection.Name, network);
            }

            // Make the controller.
            if (log.IsDebugEnabled)
            {
                log.Debug("MakeController - Make the controller.");
            }

            var controller = new CanMotionController();

            // Make the axes.
            if (log.IsDebugEnabled)
            {
                log.Debug("Make the axes.");
            }

            // Without an "Axes" section the braceless if skips the loop, and the controller is
            // returned with no axes.
            var axesSection = motionSection.GetSection("Axes");

            if (axesSection != null)
            foreach (ConfigurationSection section in axesSection.Sections)
            {
                // A null axis means its CAN node was not found or was not a DS402 device; that
                // axis is left out and the rest are still built.
                IAxis axis = MakeAxis(section, network);
                if (!Equals(null, axis))
                {
                    controller.Axes.Add(axis);
                }
            }

            // Make the motion pendent.
            if (log.IsDebugEnabled)
            {
                log.Debug("MakeController - Make the pendent.");
            }

            // A "MotionPendent" section only produces a warning; no pendent is created or attached
            // to the controller.
            var pendentSection = motionSection.GetSection("MotionPendent");
            if (pendentSection != null)
            {
                log.Warn("USB pendent not supported");
            }

            return controller;
        }

        /// <summary>
        /// Public overload that builds an axis without explicit unit information.
        /// </summary>
        public static IAxis MakeAxis(
            DS402Device device, byte nodeId, string deviceSid, string label)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat(
                    "MakeAxis - device: {0} label: {1}",
                    nodeId.ToString(numberFormatInfo), label);
            }

            return new CanAxis(device, nodeId, deviceSid, label);
        }

        /// <summary>
        /// Overload used by the configuration path to pass the unit settings read from the axis
        /// section.
        /// </summary>
        internal static IAxis MakeAxis(
            DS402Device device, byte nodeId, string idString, string label,
            AxisUnitInfo unitInfo)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat(
                    "MakeAxis - device: {0} label: {1}",
                    nodeId.ToString(numberFormatInfo), label);
            }

            return new CanAxis(device, nodeId, idString, label, unitInfo);
        }

        private static IAxis MakeAxis(
            ConfigurationSection section, CanOpenNetwork network)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("MakeAxis(Section section, CanOpenNetwork network)");
            }

            if (Equals(null, section))
            {
                throw new ArgumentNullException("section");
            }

            if (Equals(null, network))
            {
                throw new ArgumentNullException("network");
            }

            IAxis axis;

            // "NodeSID" takes precedence and is looked up by string. "NodeID" is consulted only
            // when "NodeSID" is absent.
            string id = section.GetValue("NodeSID");
            DS402Device device;
            if (id == null)
            {
                id = section.GetValue("NodeID");
                // NodeID is read as hexadecimal, so "1A" selects node 26. A non-hex value throws
                // FormatException, and a value above FF throws OverflowException. If neither key
                // exists, Convert.ToByte(null, 16) returns 0 and node 0 is looked up.
                byte nodeId = Convert.ToByte(id, 16);
                // The "as" cast turns a node of any other device type into null, which is then
                // handled exactly like a missing node.
                device = network.GetCanNode(nodeId) as DS402Device;
            }
            else
            {
                device = network.GetCanNode(id) as DS402Device;
            }
            if (device == null)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Could not create axis: " + section.Name +
                        " Node ID: " + id + " does not exist.");
                }
                return null;
            }

            AxisUnitInfo axisUnitInfo = ReadAxisUnitInfo(section);

            // The node id comes from the resolved device, not from the configuration text. The
            // section id becomes the axis id string and the section name becomes its label. The
            // axis must exist before coordinate systems are built, because they take it as their
            // parent.
            axis = MakeAxis(device, (byte)device.DeviceId, section.SectionId,
                section.Name, axisUnitInfo);

            AxisCoordinateSystemCollection coordinateSystems =
                MakeCoordinateSystems(section, axis);
            foreach (IAxisCoordinateSystem coordinateSystem in coordinateSystems)
            {
                axis.CoordinateSystems.Add(coordinateSystem);
            }

            return axis;
        }

        /// <summary>
        /// Matches enum names case-insensitively, so "millimeters" works. A null or unknown name
        /// throws, and that exception ends the whole controller build.
        /// </summary>
        private static Unit ParseUnit(string value)
        {
            return (Unit)Enum.Parse(typeof(Unit), value, true);
        }

        /// <summary>
        /// Reads the unit settings in two passes. Group keys set all three of position, velocity
        /// and acceleration at once, then the individual keys override single fields.
        /// </summary>
        private static AxisUnitInfo ReadAxisUnitInfo(ConfigurationSection section)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ReadAxisUnitInfo(Section section)");
            }

            if (Equals(null, section))
            {
                throw new ArgumentNullException("section");
            }

            // Starts from default(Unit) for the units and 1 for the two numeric arguments, so an
            // axis section with no unit keys still yields a usable object.
            AxisUnitInfo axisUnitInfo = new AxisUnitInfo(
                default(Unit), default(Unit), 1, 1);

            // Only the position unit is read here; the velocity and acceleration units are derived
            // from it, which keeps the three consistent.
            string value = section.GetValue("MotorUnits");
            if (value != null)
            {
                axisUnitInfo.MotorPositionUnit = ParseUnit(value);
                axisUnitInfo.MotorVelocityUnit =
                    AxisUnitInfo.GetMatchingVelocityUnit(
                    axisUnitInfo.MotorPositionUnit);
                axisUnitInfo.MotorAccelerationUnit =
                    AxisUnitInfo.GetMatchingAccelerationUnit(
                    axisUnitInfo.MotorPositionUnit);
            }

            // One scalar is copied to all three motor scalars. For example, "0.001" sets position,
            // velocity and acceleration to 0.001.
            value = section.GetValue("MotorUnitScalars");
            if (value != null)
            {
                // The invariant culture makes "0.5" parse the same way on machines whose culture
                // uses a comma decimal separator.
                axisUnitInfo.MotorPositionScalar = double.Parse(value, CultureInfo.InvariantCulture);
                axisUnitInfo.MotorVelocityScalar =
                    axisUnitInfo.MotorPositionScalar;
                axisUnitInfo.MotorAccelerationScalar =
                    axisUnitInfo.MotorPositionScalar;
            }

            // Physical units follow the same derivation as the motor units above.
            value = section.GetValue("PhysicalUnits");
            if (value != null)
            {
                axisUnitInfo.PhysicalPositionUnit = ParseUnit(value);
                axisUnitInfo.PhysicalVelocityUnit =
                    AxisUnitInfo.GetMatchingVelocityUnit(
                    axisUnitInfo.PhysicalPositionUnit);
                axisUnitInfo.PhysicalAccelerationUnit =
                    AxisUnitInfo.GetMatchingAccelerationUnit(
                    axisUnitInfo.PhysicalPositionUnit);
            }

            // One physical scalar likewise fills all three physical scalars.
            value = section.GetValue("PhysicalUnitScalars");
            if (value != null)
            {
                axisUnitInfo.PhysicalPositionScalar = double.Parse(value, CultureInfo.InvariantCulture);
                axisUnitInfo.PhysicalVelocityScalar =
                    axisUnitInfo.PhysicalPositionScalar;
                axisUnitInfo.PhysicalAccelerationScalar =
                    axisUnitInfo.PhysicalPositionScalar;
            }

            // The individual keys come after the group keys so they take precedence. For example,
            // MotorUnitScalars=2 with MotorVelocityScalar=5 gives position 2, velocity 5 and
            // acceleration 2.
            value = section.GetValue("MotorPositionUnit");
            if (value != null)
            {
                axisUnitInfo.MotorPositionUnit = ParseUnit(value);
            }

            value = section.GetValue("MotorVelocityUnit");
            if (value != null)
            {
                axisUnitInfo.MotorVelocityUnit = ParseUnit(value);
            }

            value = section.GetValue("MotorAccelerationUnit");
            if (value != null)
            {
                axisUnitInfo.MotorAccelerationUnit = ParseUnit(value);
            }

            // Each individual scalar replaces only its own field and leaves the group-derived
            // values in the other two.
            value = section.GetValue("MotorPositionScalar");
            if (value != null)
            {
                axisUnitInfo.MotorPositionScalar = double.Parse(value, CultureInfo.InvariantCulture);
            }

            value = section.GetValue("MotorVelocityScalar");
            if (value != null)
            {
                axisUnitInfo.MotorVelocityScalar = double.Parse(value, CultureInfo.InvariantCulture);
            }

            value = section.GetValue("MotorAccelerationScalar");
            if (value != null)
            {
                axisUnitInfo.MotorAccelerationScalar = double.Parse(value, CultureInfo.InvariantCulture);
            }

            // The individual physical overrides mirror the motor ones and are applied last.
            value = section.GetValue("PhysicalPositionUnit");
            if (value != null)
            {
                axisUnitInfo.PhysicalPositionUnit = ParseUnit(value);
            }

            value = section.GetValue("PhysicalVelocityUnit");
            if (value != null)
            {
                axisUnitInfo.PhysicalVelocityUnit = ParseUnit(value);
            }

            value = section.GetValue("PhysicalAccelerationUnit");
            if (value != null)
            {
                axisUnitInfo.PhysicalAccelerationUnit = ParseUnit(value);
            }

            value = section.GetValue("PhysicalPositionScalar");
            if (value != null)
            {
                axisUnitInfo.PhysicalPositionScalar = double.Parse(value, CultureInfo.InvariantCulture);
            }

            value = section.GetValue("PhysicalVelocityScalar");
            if (value != null)
            {
                axisUnitInfo.PhysicalVelocityScalar = double.Parse(value, CultureInfo.InvariantCulture);
            }

            value = section.GetValue("PhysicalAccelerationScalar");
            if (value != null)
            {
                axisUnitInfo.PhysicalAccelerationScalar = double.Parse(value, CultureInfo.InvariantCulture);
            }

            return axisUnitInfo;
        }

        /// <summary>
        /// Returns one flat list holding every coordinate system from every depth under the axis's
        /// "CoordinateSystems" section. Each system keeps its own parent link set at construction.
        /// </summary>
        private static AxisCoordinateSystemCollection MakeCoordinateSystems(
            ConfigurationSection axisSection, IAxisBase axis)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("MakeCoordinateSystems(Section axisSection, IAxis axis)");
            }

            if (Equals(null, axisSection))
            {
                throw new ArgumentNullException("axisSection");
            }

            var returnValue = new AxisCoordinateSystemCollection();

            ConfigurationSection coordinateSystemsSection =
                axisSection.GetSection("CoordinateSystems");

            // A missing "CoordinateSystems" section gives an empty list, so the axis gets no
            // coordinate systems.
            if (coordinateSystemsSection != null)
            {
                ConfigurationSectionCollection
                    coordinateSystemSections =
                    coordinateSystemsSection.Sections;

                // Each child contributes itself followed by its descendants, so the final list is
                // in depth-first pre-order.
                for (int i = 0; i < coordinateSystemSections.Count; i++)
                {
                    AxisCoordinateSystemCollection
                        coordinateSystems =
                        MakeCoordinateSystem(
                        coordinateSystemSections[i], axis);

                    foreach (AxisCoordinateSystem coordinateSystem in coordinateSystems)
                    {
                        returnValue.Add(coordinateSystem);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Recursive: a nested section becomes a coordinate system whose parent is the coordinate
        /// system built here rather than the axis. This works because the parameter accepts any
        /// IAxisBase.
        /// </summary>
        private static AxisCoordinateSystemCollection MakeCoordinateSystem(
            ConfigurationSection section, IAxisBase axis)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("MakeCoordinateSystem(Section section, IAxisBase axis)");
            }

            if (Equals(null, section))
            {
                throw new ArgumentNullException("section");
            }

            // Zero defaults to "0" and Invert to "false". Units, Min and Max have no default.
            string unitsStr = section.GetValue("Units");
            string zeroStr = section.GetValue("Zero", "0");
            string minStr = section.GetValue("Min");
            string maxStr = section.GetValue("Max");
            string invertStr = section.GetValue("Invert", "false");
            string idString = section.GetValue("CoordinateSystemID");

            // A section without CoordinateSystemID fails the whole build rather than being
            // skipped.
            if (Equals(null, idString))
            {
                throw new
                    ParameterNotFoundException("CoordinateSystemID");
            }

            // The id is hexadecimal, so "10" gives 16.
            int id = Convert.ToInt32(idString, 16);

            // A missing Units key passes null to ParseUnit and throws. A parsed unit outside the
            // accepted set is rejected by ValidateUnit.
            Unit units = ParseUnit(unitsStr);
            ValidateUnit(units);
            // bool.Parse accepts only "true" or "false" in any letter case; any other text throws
            // FormatException.
            bool invert = bool.Parse(invertStr);

            var returnValue = new AxisCoordinateSystemCollection();
            var axisCoordinateSystem =
                new AxisCoordinateSystem(axis, id, section.SectionId,
                section.Name, units);
            returnValue.Add(axisCoordinateSystem);

            // Requires Zero, Min, Max.
            if (null != minStr && null != maxStr)
            {
                // The bounded overload is used only when both Min and Max are present. If only one
                // is given it is ignored, and only zero and invert are applied.
                axisCoordinateSystem.SetRange(double.Parse(zeroStr, CultureInfo.InvariantCulture),
                    double.Parse(minStr, CultureInfo.InvariantCulture),
                    double.Parse(maxStr, CultureInfo.InvariantCulture),
                    invert);
            }
            else
            {
                axisCoordinateSystem.SetRange(double.Parse(zeroStr, CultureInfo.InvariantCulture), invert);
            }

            ConfigurationSectionCollection
                coordinateSystemSections = section.Sections;

            // The system built here is added to the list before any of its children, so a parent
            // always precedes its descendants.
            for (int i = 0; i < coordinateSystemSections.Count; i++)
            {
                AxisCoordinateSystemCollection
                    coordinateSystems =
                    MakeCoordinateSystem(
                    coordinateSystemSections[i],
                    axisCoordinateSystem);

                foreach (AxisCoordinateSystem coordinateSystem in coordinateSystems)
                {
                    returnValue.Add(coordinateSystem);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Accepts motor, linear, angular, ratio and count units. Any other Unit value throws
        /// MotionException and ends construction.
        /// </summary>
        private static void ValidateUnit(Unit unit)
        {
            switch (unit)
            {
                case Unit.MotorCounts:
                case Unit.MotorCountsPerSecond:
                case Unit.MotorCountsPerSec2:
                case Unit.Meters:
                case Unit.MilliMeters:
                case Unit.MicroMeters:
                case Unit.NanoMeters:
                case Unit.Inches:
                case Unit.Radians:
                case Unit.Degrees:
                case Unit.MetersPerSecond:
                case Unit.MetersPerSec2:
                case Unit.RadiansPerSecond:
                case Unit.RadiansPerSec2:
                case Unit.RatioUnscaled:
                case Unit.ArcSeconds:
                case Unit.Counts:
                    break;
                default:
                    throw new MotionException(
                        "Only motor, linear and angular axis " +
                        "coordinate systems are supported at this time.");
            }
        }

        #region Constants

        /// <summary>
        /// Name of the top-level section that the file overload reads.
        /// </summary>
        private static readonly string
            MotionControllerSectionName = "Motion";

        #endregion

        #region Private Fields

        private static readonly ILog log =
            LogManager.GetLogger(typeof(CanMotionFactory));

        /// <summary>
        /// Captures the current culture's number format once, at type initialization. It is used
        /// only for log text and mock axis labels.
        /// </summary>
        private static readonly NumberFormatInfo numberFormatInfo =
            CultureInfo.CurrentCulture.NumberFormat;

        #endregion

        #endregion
    }
}
