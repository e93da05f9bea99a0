/*
 * Reads one axis's settings from a ConfigurationSection into public fields. It fills motor and
 * physical units and scalars in an AxisUnitInfo, then the velocity and acceleration limits, the
 * defaults and the home offset, each with its unit. The static helpers look up named values. For
 * each unit or scalar, a shared key covering position, velocity and acceleration is read first,
 * and a quantity-specific key read afterwards overrides it. Absent values fall back: units to 0 or
 * NoUnits, scalars to 1, and plain numbers to NaN. Unit text that does not parse, or numbers that
 * do not convert, throw.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using System.Globalization;

namespace Ellalin.Metrology.Motion.Factory
{
    internal class AxisConfiguration
    {
        private static readonly string AxisMotorUnit_All = "MotorUnits";
        private static readonly string AxisMotorUnit_Position = "MotorPositionUnit";
        private static readonly string AxisMotorUnit_Velocity = "MotorVelocityUnit";
        private static readonly string AxisMotorUnit_Acceleration = "MotorAccelerationUnit";

        private static readonly string AxisMotorScalar_All = "MotorUnitScalars";
        private static readonly string AxisMotorScalar_Position = "MotorPositionScalar";
        private static readonly string AxisMotorScalar_Velocity = "MotorVelocityScalar";
        private static readonly string AxisMotorScalar_Acceleration = "MotorAccelerationScalar";

        private static readonly string AxisPhysicalUnit_All = "PhysicalUnits";
        private static readonly string AxisPhysicalUnit_Position = "PhysicalPositionUnit";
        private static readonly string AxisPhysicalUnit_Velocity = "PhysicalVelocityUnit";
        private static readonly string AxisPhysicalUnit_Acceleration = "PhysicalAccelerationUnit";

        private static readonly string AxisPhysicalScalar_All = "PhysicalUnitScalars";
        private static readonly string AxisPhysicalScalar_Position = "PhysicalPositionScalar";
        private static readonly string AxisPhysicalScalar_Velocity = "PhysicalVelocityScalar";
        private static readonly string AxisPhysicalScalar_Acceleration = "PhysicalAccelerationScalar";

        /// <summary>
        /// Invariant culture makes "1.5" parse the same way on every machine, whatever its locale's
        /// decimal separator.
        /// </summary>
        private static readonly NumberFormatInfo numberFormatInfo = CultureInfo.InvariantCulture.NumberFormat;

        private static readonly string AxisMaxVelocityValue = "MaxVelocity";
        private static readonly string AxisMaxVelocityUnit = "MaxVelocityUnit";
        private static readonly string AxisMaxAccelerationValue = "MaxAcceleration";
        private static readonly string AxisMaxAccelerationUnit = "MaxAccelerationUnit";

        private static readonly ILog log = LogManager.GetLogger(typeof(AxisConfiguration));

        public AxisUnitInfo unitInfo;
        public double maxVelocity;
        public Unit maxVelocityUnit;
        public double maxAcceleration;
        public Unit maxAccelerationUnit;
        public double defaultVelocity;
        public Unit defaultVelocityUnit;
        public double defaultAcceleration;
        public Unit defaultAccelerationUnit;
        public double homeOffset;
        public Unit homeOffsetUnit;

        /// <summary>
        /// Parses the text as a Unit name, ignoring case. On failure it logs at debug level, then
        /// either rethrows or returns the enum's zero value.
        /// </summary>
        public static Unit ParseUnit(string unit, bool throwException)
        {
            Unit rVal = 0;
            try
            {
                rVal = (Unit)Enum.Parse(typeof(Unit), unit, true);
            }
            catch (Exception e)
            {
                if (log.IsDebugEnabled)
                    log.Debug("Exception converting unit: " + e.Message, e);
                if (throwException)
                    throw;
            }
            return rVal;
        }
        /// <summary>
        /// Returns 0 when the parameter is absent. Text that is present but does not parse always
        /// throws, because ParseUnit is called with throwException set to true.
        /// </summary>
        public static Unit GetAxisUnit(ConfigurationSection section, string parameter)
        {
            Unit rVal = 0;
            string val = section.GetValue(parameter);
            
            if (val != null)
                rVal = ParseUnit(val, true);

            return rVal;
        }
        /// <summary>
        /// A result of 0 is taken as "not set" and replaced by defaultUnit. A configured value that
        /// parses to the member with value 0 is therefore also replaced.
        /// </summary>
        public static Unit GetAxisUnit(ConfigurationSection section, string parameter, Unit defaultUnit)
        {
            Unit rVal = GetAxisUnit(section, parameter);
            return rVal == 0 ? defaultUnit : rVal;
        }
        /// <summary>
        /// Reads both keys in order, so parameterB wins when both exist. For example, MotorUnits
        /// plus MotorVelocityUnit gives the velocity its own unit, while position and acceleration
        /// use MotorUnits. If neither key exists, the result is NoUnits rather than 0.
        /// </summary>
        public static Unit GetAxisUnit(ConfigurationSection section, string parameterA, string parameterB)
        {
            Unit rVal = Unit.NoUnits;
            string val = section.GetValue(parameterA);

            if (val != null)
                rVal = ParseUnit(val, true);
            val = section.GetValue(parameterB);
            if (val != null)
                rVal = ParseUnit(val, true);
            return rVal;
        }
        /// <summary>
        /// Uses the same precedence as the two-key GetAxisUnit, with 1 as the default. For example,
        /// MotorUnitScalars=2 and MotorPositionScalar=0.5 give a position scalar of 0.5 and
        /// velocity and acceleration scalars of 2.
        /// </summary>
        public static double GetAxisScalar(ConfigurationSection section, string parameterA, string parameterB)
        {
            double rVal = 1;

            string val = section.GetValue(parameterA);
            if (val != null)
                rVal = Convert.ToDouble(val, numberFormatInfo);

            val = section.GetValue(parameterB);
            if (val != null)
                rVal = Convert.ToDouble(val, numberFormatInfo);

            return rVal;
        }
        /// <summary>
        /// NaN marks an absent value. Callers must test it with double.IsNaN, since NaN never
        /// compares equal to itself.
        /// </summary>
        public static double GetAxisDouble(ConfigurationSection section, string parameter) 
        {
            double rVal = double.NaN;

            string val = section.GetValue(parameter);
            if (val != null)
                rVal = Convert.ToDouble(val, numberFormatInfo);

            return rVal;
        }

        public AxisConfiguration(ConfigurationSection section)
        {
            Unit units = Unit.NoUnits;
            // Starts from NoUnits for both units and 1 for both numeric arguments, and then
            // overwrites every unit and scalar below.
            unitInfo = new AxisUnitInfo(units, units, 1, 1);

            // Each combined unit passes through AxisUnitInfo's matching helper for its quantity
            // before it is stored.
            unitInfo.MotorPositionUnit      = AxisUnitInfo.GetMatchingPositionUnit(GetAxisUnit(section, AxisMotorUnit_All, AxisMotorUnit_Position));
            unitInfo.MotorVelocityUnit      = AxisUnitInfo.GetMatchingVelocityUnit(GetAxisUnit(section, AxisMotorUnit_All, AxisMotorUnit_Velocity));
            unitInfo.MotorAccelerationUnit  = AxisUnitInfo.GetMatchingAccelerationUnit(GetAxisUnit(section, AxisMotorUnit_All, AxisMotorUnit_Acceleration));

            unitInfo.MotorPositionScalar        = GetAxisScalar(section, AxisMotorScalar_All, AxisMotorScalar_Position);
            unitInfo.MotorVelocityScalar        = GetAxisScalar(section, AxisMotorScalar_All, AxisMotorScalar_Velocity);
            unitInfo.MotorAccelerationScalar    = GetAxisScalar(section, AxisMotorScalar_All, AxisMotorScalar_Acceleration);

            // The physical units must be resolved before the limits and defaults below, which use
            // them as fallbacks.
            unitInfo.PhysicalPositionUnit       = AxisUnitInfo.GetMatchingPositionUnit(GetAxisUnit(section, AxisPhysicalUnit_All, AxisPhysicalUnit_Position));
            unitInfo.PhysicalVelocityUnit       = AxisUnitInfo.GetMatchingVelocityUnit(GetAxisUnit(section, AxisPhysicalUnit_All, AxisPhysicalUnit_Velocity));
            unitInfo.PhysicalAccelerationUnit   = AxisUnitInfo.GetMatchingAccelerationUnit(GetAxisUnit(section, AxisPhysicalUnit_All, AxisPhysicalUnit_Acceleration));

            unitInfo.PhysicalPositionScalar     = GetAxisScalar(section, AxisPhysicalScalar_All, AxisPhysicalScalar_Position);
            unitInfo.PhysicalVelocityScalar     = GetAxisScalar(section, AxisPhysicalScalar_All, AxisPhysicalScalar_Velocity);
            unitInfo.PhysicalAccelerationScalar = GetAxisScalar(section, AxisPhysicalScalar_All, AxisPhysicalScalar_Acceleration);

            maxVelocity                         = GetAxisDouble(section, AxisMaxVelocityValue);
            // Falls back to the physical velocity unit already resolved above.
            maxVelocityUnit                     = GetAxisUnit(section, AxisMaxVelocityUnit, unitInfo.PhysicalVelocityUnit);
            maxAcceleration                     = GetAxisDouble(section, AxisMaxAccelerationValue);
            maxAccelerationUnit                 = GetAxisUnit(section, AxisMaxAccelerationUnit, unitInfo.MotorAccelerationUnit);  // (we default this to motor units)

            // These keys are written as literals rather than as the constants above. Each value is
            // NaN when absent.
            defaultVelocity                     = GetAxisDouble(section, "DefaultVelocity");
            defaultVelocityUnit                 = GetAxisUnit(section, "DefaultVelocityUnit", unitInfo.PhysicalVelocityUnit); // (we default this to physical velocity units)
            defaultAcceleration                 = GetAxisDouble(section, "DefaultAcceleration");
            defaultAccelerationUnit             = GetAxisUnit(section, "DefaultAccelerationUnit", unitInfo.PhysicalAccelerationUnit);
            // The home offset's unit falls back to the physical position unit when HomeOffsetUnit
            // is absent or parses to 0.
            homeOffset                          = GetAxisDouble(section, "HomeOffset");
            homeOffsetUnit                      = GetAxisUnit(section, "HomeOffsetUnit", unitInfo.PhysicalPositionUnit);
        }
    }
}
