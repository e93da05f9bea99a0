/*
 * Loads the common settings of a motion axis from a ConfigurationSection into fields exposed
 * through read-only properties. Derived classes supply the axis number and read their own keys.
 * Load runs Reset, then ReadSection, then the PostProcessSection hook, so each load starts from
 * the defaults and the hook sees the base values already read. ReadSection feeds unit names and
 * scalars into the AxisUnitInfo held in unitInfo, and reads six number-unit pairs through the
 * static Get helpers. Those helpers turn missing or unparsable entries into NaN or NoUnits and log
 * a warning instead of throwing, so a bad entry only leaves that one setting unconfigured.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// This is the base implementation for an axis (stage) which allows it to read itself from a
    /// configuration file section.  Generally derived axis configurations will read additional information from the configuration
    /// file section in the PostProcessSection() method.
    /// </summary>
    public abstract class AbstractAxisConfiguration
    {
        #region Fields (25) 

        //axis configuration file keys
        private const string DefaultUnitsKey = "DefaultUnits";
        /// <summary>
        /// Each unit and scalar key constant is also a case label in UpdateUnitInfo or
        /// UpdateScalarInfo. Renaming one therefore changes both the file key that is read and the
        /// switch case that handles it.
        /// </summary>
        private const string DefaultScalarsKey = "DefaultScalars";
        private const string MotorUnitsKey = "MotorUnits";
        private const string MotorPositionUnitKey = "MotorPositionUnit";
        private const string MotorVelocityUnitKey = "MotorVelocityUnit";
        private const string MotorAccelerationUnitKey = "MotorAccelerationUnit";
        private const string MotorJerkUnitKey = "MotorJerkUnit";
        private const string PhysicalUnitsKey = "PhysicalUnits";
        private const string PhysicalPositionUnitKey = "PhysicalPositionUnit";
        private const string PhysicalVelocityUnitKey = "PhysicalVelocityUnit";
        private const string PhysicalAccelerationUnitKey = "PhysicalAccelerationUnit";
        private const string PhysicalJerkUnitKey = "PhysicalJerkUnit";
        private const string MotorScalarsKey = "MotorScalars";
        private const string MotorPositionScalarKey = "MotorPositionScalar";
        private const string MotorVelocityScalarKey = "MotorVelocityScalar";
        private const string MotorAccelerationScalarKey = "MotorAccelerationScalar";
        private const string MotorJerkScalarKey = "MotorJerkScalar";
        private const string PhysicalScalarsKey = "PhysicalScalars";
        private const string PhysicalPositionScalarKey = "PhysicalPositionScalar";
        private const string PhysicalVelocityScalarKey = "PhysicalVelocityScalar";
        private const string PhysicalAccelerationScalarKey = "PhysicalAccelerationScalar";
        private const string PhysicalJerkScalarKey = "PhysicalJerkScalar";
        /// <summary>
        /// The velocity, acceleration and position-limit keys below are read as number-unit pairs.
        /// Each is paired with a second key formed by appending Unit, e.g. DefaultAcceleration and
        /// DefaultAccelerationUnit.
        /// </summary>
        private const string DefaultAccelerationKey = "DefaultAcceleration";
        private const string DefaultVelocityKey = "DefaultVelocity";
        private const string MaximumAccelerationKey = "MaximumAcceleration";
        private const string MaximumVelocityKey = "MaximumVelocity";
        private const string PositionLowerLimitKey = "PositionLowerLimit";
        private const string PositionUpperLimitKey = "PositionUpperLimit";
        private const string SupportsErrorMappingKey = "SupportsErrorMapping";

        /// <summary>
        /// Invariant number format used for every double that ReadSection reads, so "1.5" parses as
        /// one and a half whatever the machine's regional settings are.
        /// </summary>
        private readonly NumberFormatInfo numberFormatInfo;

        private int axisId;
        /// <summary>
        /// Starts as a freshly generated GUID string. ReadSection replaces it only when the section
        /// supplies a non-empty SectionId.
        /// </summary>
        private string axisIdString;
        private string label;

        private bool supportsErrorMapping;

        /// <summary>
        /// A NaN number with Unit.NoUnits marks a pair as not configured. The constructor, Reset
        /// and every failure path of GetNumberUnitPairAndWarn produce that value.
        /// </summary>
        private NumberUnitPair defaultAcceleration;
        private NumberUnitPair defaultVelocity;
        private NumberUnitPair maximumAcceleration;
        private NumberUnitPair maximumVelocity;
        private NumberUnitPair positionLowerLimit;
        private NumberUnitPair positionUpperLimit;
        /// <summary>
        /// Created once in the constructor and afterwards changed only through its setters, by
        /// Reset and by the two Update helpers.
        /// </summary>
        private AxisUnitInfo unitInfo;

        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractAxisConfiguration));

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Sets what the properties return before any Load: NaN/NoUnits pairs, an empty label, axis
        /// id 0 and a random identifier string.
        /// </summary>
        protected AbstractAxisConfiguration()
        {
            //default motor/physical unit information (position only, no scalars)
            numberFormatInfo = CultureInfo.InvariantCulture.NumberFormat;
            unitInfo = new AxisUnitInfo(Unit.NanoMeters, 1);

            //default identifier string unless the configuration file provides one
            axisIdString = Guid.NewGuid().ToString();
            label = string.Empty;
            defaultAcceleration = new NumberUnitPair(double.NaN, Unit.NoUnits);
            defaultVelocity = new NumberUnitPair(double.NaN, Unit.NoUnits);
            maximumAcceleration = new NumberUnitPair(double.NaN, Unit.NoUnits);
            maximumVelocity = new NumberUnitPair(double.NaN, Unit.NoUnits);
            positionLowerLimit = new NumberUnitPair(double.NaN, Unit.NoUnits);
            positionUpperLimit = new NumberUnitPair(double.NaN, Unit.NoUnits);
        }

        #endregion Constructors 

        #region Properties (10) 

        /// <summary>
        /// A zero-based unique identifier of this motion axis.
        /// </summary>
        public int AxisId
        {
            get
            {
                return axisId;
            }
            // Derived classes can set the id directly, but every Load overwrites it with the
            // result of ReadAxisId.
            protected set
            {
                axisId = value;
            }
        }

        /// <summary>
        /// A string unique identifier of this motion axis.
        /// </summary>
        public string AxisIdString
        {
            get
            {
                return axisIdString;
            }
        }

        /// <summary>
        /// Holds NaN with NoUnits until a section supplies both DefaultAcceleration and
        /// DefaultAccelerationUnit, with a unit that the acceleration check accepts.
        /// </summary>
        public NumberUnitPair DefaultAcceleration
        {
            get
            {
                return defaultAcceleration;
            }
        }

        public NumberUnitPair DefaultVelocity
        {
            get
            {
                return defaultVelocity;
            }
        }

        public NumberUnitPair MaximumAcceleration
        {
            get
            {
                return maximumAcceleration;
            }
        }

        public NumberUnitPair MaximumVelocity
        {
            get
            {
                return maximumVelocity;
            }
        }

        /// <summary>
        /// Read independently of PositionUpperLimit, so each limit may carry its own position unit.
        /// </summary>
        public NumberUnitPair PositionLowerLimit
        {
            get
            {
                return positionLowerLimit;
            }
        }

        public NumberUnitPair PositionUpperLimit
        {
            get
            {
                return positionUpperLimit;
            }
        }

        /// <summary>
        /// The string representation of the motion axis which could be shown in the UI.
        /// </summary>
        public string Label
        {
            get
            {
                return label;
            }
        }

        /// <summary>Indicates whether or not the axis supports error mapping.</summary>
        /// <value><c>true</c> if the axis supports error mapping.</value>
        public bool SupportsErrorMapping
        {
            get
            {
                return supportsErrorMapping;
            }
        }

        /// <summary>
        /// Reflects the last Reset plus whichever unit and scalar keys the most recent ReadSection
        /// found.
        /// </summary>
        public AxisUnitInfo UnitInformation
        {
            get
            {
                return unitInfo;
            }
        }

        /// <summary>
        /// The invariant format that ReadSection passes to every double read.
        /// </summary>
        public NumberFormatInfo NumberFormatInfo
        {
            get
            {
                return numberFormatInfo;
            }
        }

        #endregion Properties 

        #region Methods (9) 

        // Public Methods (1) 

        public void Load(ConfigurationSection section)
        {
            // Reset must come first. ReadSection only overwrites unit and scalar settings whose
            // keys are present, so without Reset the values from a previous Load would carry over.
            Reset();
            // The section must not be null: ReadSection dereferences it directly, before any
            // helper's ArgumentNullException check.
            ReadSection(section);
            // Runs last so a derived override can read extra keys and rely on the common values
            // already being loaded.
            PostProcessSection(section);                        
        }

        // Protected Methods (8) 

        protected static int GetInt32(ConfigurationSection section, string key, int defaultValue)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }
            // Delegates to the string overload, so a null or blank value gives defaultValue and
            // malformed text throws from int.Parse.
            return GetInt32(section.GetValue(key), defaultValue);
        }

        protected static short GetInt16(ConfigurationSection section, string key, short defaultValue)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }
            return GetInt16(section.GetValue(key), defaultValue);
        }
       
        /// <summary>
        /// Trims the value and returns defaultValue for null or blank text. Otherwise it parses
        /// decimal text with NumberStyles.Integer, or hexadecimal digits after a 0x prefix. Any
        /// other malformed text throws FormatException or OverflowException instead of falling back
        /// to the default.
        /// </summary>
        protected static int GetInt32(string value, int defaultValue)
        {
            if (value == null)
            {
                return defaultValue;
            }
            value = value.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            //handle binary and hexadecimal
            value = value.Trim();
            NumberStyles numberStyle = NumberStyles.Integer;
            // The prefix is stripped because AllowHexSpecifier does not accept it. "0x1F" becomes
            // "1F" and parses to 31, and "0xFFFFFFFF" parses to -1 because the hex digits fill the
            // 32-bit pattern. The check is case sensitive, so "0X1F" is not stripped and fails as
            // a decimal number.
            if (value.StartsWith("0x"))
            {
                value = value.Substring(2);
                numberStyle = NumberStyles.AllowHexSpecifier;
            }
            return int.Parse(value, numberStyle);
        }

        /// <summary>
        /// Follows the same rules as the string GetInt32 but parses a 16-bit value. "0xFFFF" gives
        /// -1, and "40000" throws OverflowException.
        /// </summary>
        protected static short GetInt16(string value, short defaultValue)
        {
            if (value == null)
            {
                return defaultValue;
            }
            value = value.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            //handle binary and hexadecimal
            NumberStyles numberStyles = NumberStyles.Integer;
            if (value.StartsWith("0x"))
            {
                value = value.Substring(2);
                numberStyles = NumberStyles.AllowHexSpecifier;
            }
            return short.Parse(value, numberStyles);
        }

        /// <summary>
        /// Returns NaN when the key is absent and double.NegativeInfinity when text is present but
        /// fails to parse. The variable named defaultValue carries the result either way.
        /// </summary>
        protected static double GetDouble(ConfigurationSection section, string key, IFormatProvider provider)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }
            double defaultValue = double.NaN;
            string value = section.GetValue(key);
            if (value != null)
            {
                Exception exception = null;
                try
                {
                    defaultValue = double.Parse(value, provider);
                }
                catch (FormatException x)
                {
                    exception = x;
                }
                catch (OverflowException x)
                {
                    exception = x;
                }
                if (exception != null)
                {
                    if (log.IsDebugEnabled)
                    {
                        string formattedMessage = ExceptionFormatter.FormatDescription("Error converting \"" + value + "\" to a double", exception);
                        log.Debug(formattedMessage, exception);
                    }
                    // Negative infinity is the error marker that GetDoubleAndWarn and
                    // GetNumberUnitPairAndWarn test for. Here the exception is only logged, at
                    // debug level.
                    defaultValue = double.NegativeInfinity;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Warns about an unparsable value and folds it into NaN. Callers therefore see NaN for
        /// both a missing and a bad entry, and UpdateScalarInfo skips either.
        /// </summary>
        protected static double GetDoubleAndWarn(ConfigurationSection section, string key, IFormatProvider provider)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }
            double result = GetDouble(section, key, provider);
            if (double.IsNegativeInfinity(result))
            {
                if (log.IsWarnEnabled)
                {
                    log.WarnFormat("Configuration file error - value is not a double; key={0}; section={1}; section ID={2}",
                        key, section.Name, section.SectionId);
                }
                result = double.NaN;
            }
            return result;
        }

        /// <summary>
        /// Reads the number from key and its unit from key plus "Unit", requires both or neither,
        /// and validates the unit for the given quantity type. Every failure logs a warning and
        /// yields NaN with NoUnits instead of throwing.
        /// </summary>
        protected static NumberUnitPair GetNumberUnitPairAndWarn(ConfigurationSection section, string key, IFormatProvider provider, UnitType unitType)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            NumberUnitPair result = new NumberUnitPair();
            result.Number = GetDouble(section, key, provider);
            result.Unit = GetUnit(section, key + "Unit");

            //for the number-unit pair to be valid, the number and unit must come together
            bool unitNumberMismatch = double.IsNaN(result.Number) ^ (result.Unit == Unit.NoUnits);
            bool parsingError = double.IsNegativeInfinity(result.Number) || (result.Unit == Unit.Invalid);
            // When both entries are absent the pair passes both checks, so NaN with NoUnits goes
            // on to the unit mapping below.
            if (unitNumberMismatch || parsingError)
            {
                if (log.IsWarnEnabled)
                {
                    string info;
                    if (unitNumberMismatch && parsingError)
                    {
                        info = string.Format("Only one entry for the {0} number-unit pair and there was an error parsing existing that entry", key);
                    }
                    else if (unitNumberMismatch)
                    {
                        info = string.Format("Only one entry for the {0} number-unit pair", key);
                    }
                    else
                    {
                        info = string.Format("Error parsing the {0} number-unit pair", key);
                    }                    

                    log.WarnFormat(
                        "Configuration file error - " + info + "; number key={0}; unit key={0}Unit; section={1}; section ID={2}", 
                        key, section.Name, section.SectionId);
                }
                result.Number = double.NaN;
                result.Unit = Unit.NoUnits;
            }
            else
            {
                //Next make sure the unit is one that is allowed.  The unit could be wrong in
                //     many ways because unit testing may be accounted for.  It is not a good idea to 
                //     allow unit testing where the configuration file is unexpected.  Just set the
                //     unit to something reasonable.  Throwing an exception may take down the application.

                try
                {
                    // Each GetMatching call replaces the configured unit with the one AxisUnitInfo
                    // returns for that quantity. An ArgumentException from any of them lands in
                    // the catch below.
                    switch (unitType)
                    {
                        case UnitType.Position:
                            result.Unit = AxisUnitInfo.GetMatchingPositionUnit(result.Unit);
                            break;
                        case UnitType.Velocity:
                            result.Unit = AxisUnitInfo.GetMatchingVelocityUnit(result.Unit);
                            break;
                        case UnitType.Acceleration:
                            result.Unit = AxisUnitInfo.GetMatchingAccelerationUnit(result.Unit);
                            break;
                        case UnitType.Jerk:
                            result.Unit = AxisUnitInfo.GetMatchingJerkUnit(result.Unit);
                            break;
                        // None of the four enum members reaches this case; an out-of-range cast
                        // value leaves the unit unchecked after the warning.
                        default:
                            if (log.IsWarnEnabled)
                            {
                                log.WarnFormat("Unknown UnitType for {0} number-unit pair", key);
                            }
                            break;
                    }
                }
                catch (ArgumentException)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.WarnFormat("The unit {0} is not valid for the {1} number-unit pair", result.Unit, key);
                    }
                    // A rejected unit discards the number too. This keeps the rule that a pair is
                    // either complete or NaN with NoUnits.
                    result.Number = double.NaN;
                    result.Unit = Unit.NoUnits;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns NoUnits when the key is absent and Unit.Invalid when EnumUtil.Parse rejects the
        /// text with ArgumentException. Callers must pass a non-null section, since it is
        /// dereferenced directly.
        /// </summary>
        protected static Unit GetUnit(ConfigurationSection section, string key)
        {
            Unit defaultValue = Unit.NoUnits;
            string strValue = section.GetValue(key);
            if (strValue != null)
            {
                try
                {
                    defaultValue = EnumUtil.Parse<Unit>(strValue, true);
                }
                catch (ArgumentException x)
                {
                    if (log.IsDebugEnabled)
                    {
                        string formattedMessage = ExceptionFormatter.FormatDescription("Error converting \"" + strValue + "\" to a Unit", x);
                        log.Debug(formattedMessage, x);
                    }
                    defaultValue = Unit.Invalid;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Warns about an unparsable unit and folds Invalid into NoUnits. UpdateUnitInfo then
        /// treats it like a missing key and leaves the current unit alone.
        /// </summary>
        protected static Unit GetUnitAndWarn(ConfigurationSection section, string key)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }
            Unit result = GetUnit(section, key);
            if (result == Unit.Invalid)
            {
                if (log.IsWarnEnabled)
                {
                    log.WarnFormat("Configuration file error - value is not a unit; key={0}; section={1}; section ID={2}",
                        key, section.Name, section.SectionId);
                }
                result = Unit.NoUnits;
            }
            return result;
        }

        /// <summary>
        /// Hook for derived classes, called by Load after ReadSection. It is empty here, so an axis
        /// without extra keys needs no override.
        /// </summary>
        protected virtual void PostProcessSection(ConfigurationSection section)
        {
        }

        /// <summary>
        /// Reads the common axis configuration information.
        /// </summary>
        protected virtual void ReadSection(ConfigurationSection section)
        {
            label = section.Name;
            // When SectionId is empty, the GUID set by Reset stays the identifier.
            if (!string.IsNullOrEmpty(section.SectionId))
            {
                axisIdString = section.SectionId;
            }
            // The base class reads no axis id key itself; the derived ReadAxisId decides.
            axisId = ReadAxisId(section);
            supportsErrorMapping = section.GetValue(SupportsErrorMappingKey, false);

            //These entries can be spread between the [Axis.Reference] and [Axis.Stage] configuration file
            //sections
            UpdateUnitInfo(section, DefaultUnitsKey);
            // Keys are applied from broad to narrow. DefaultUnits sets both sides, MotorUnits and
            // PhysicalUnits set one side, and each per-quantity key sets a single unit, so a
            // narrower key overrides a broader one. Reversing the order would let a group key undo
            // a specific setting.
            UpdateUnitInfo(section, MotorUnitsKey);
            UpdateUnitInfo(section, MotorPositionUnitKey);
            UpdateUnitInfo(section, MotorVelocityUnitKey);
            UpdateUnitInfo(section, MotorAccelerationUnitKey);
            UpdateUnitInfo(section, MotorJerkUnitKey);
            UpdateUnitInfo(section, PhysicalUnitsKey);
            UpdateUnitInfo(section, PhysicalPositionUnitKey);
            UpdateUnitInfo(section, PhysicalVelocityUnitKey);
            UpdateUnitInfo(section, PhysicalAccelerationUnitKey);
            UpdateUnitInfo(section, PhysicalJerkUnitKey);

            // Scalars follow the same broad-to-narrow order. With DefaultScalars=2 and
            // MotorPositionScalar=0.5 in one section, the motor position scalar ends at 0.5
            // whatever the earlier group setters assigned. A missing or unparsable scalar key
            // changes nothing.
            UpdateScalarInfo(section, DefaultScalarsKey);
            UpdateScalarInfo(section, MotorScalarsKey);
            UpdateScalarInfo(section, MotorPositionScalarKey);
            UpdateScalarInfo(section, MotorVelocityScalarKey);
            UpdateScalarInfo(section, MotorAccelerationScalarKey);
            UpdateScalarInfo(section, MotorJerkScalarKey);
            UpdateScalarInfo(section, PhysicalScalarsKey);
            UpdateScalarInfo(section, PhysicalPositionScalarKey);
            UpdateScalarInfo(section, PhysicalVelocityScalarKey);
            UpdateScalarInfo(section, PhysicalAccelerationScalarKey);
            UpdateScalarInfo(section, PhysicalJerkScalarKey);

            // Each pair needs its number key and its matching Unit key, and any problem leaves
            // that pair NaN with NoUnits. These reads are static and do not consult unitInfo, so
            // the unit block above does not affect them.
            defaultAcceleration = GetNumberUnitPairAndWarn(section, DefaultAccelerationKey, numberFormatInfo, UnitType.Acceleration);
            defaultVelocity = GetNumberUnitPairAndWarn(section, DefaultVelocityKey, numberFormatInfo, UnitType.Velocity);
            maximumAcceleration = GetNumberUnitPairAndWarn(section, MaximumAccelerationKey, numberFormatInfo, UnitType.Acceleration);
            maximumVelocity = GetNumberUnitPairAndWarn(section, MaximumVelocityKey, numberFormatInfo, UnitType.Velocity);
            positionLowerLimit = GetNumberUnitPairAndWarn(section, PositionLowerLimitKey, numberFormatInfo, UnitType.Position);
            positionUpperLimit = GetNumberUnitPairAndWarn(section, PositionUpperLimitKey, numberFormatInfo, UnitType.Position);
        }

        /// <summary>
        /// Resets the axis configuration information to the software defaults.
        /// </summary>
        protected virtual void Reset()
        {
            axisId = 0;
            // A new GUID on every Reset means that an axis whose section has no SectionId gets a
            // different identifier on each Load.
            axisIdString = Guid.NewGuid().ToString();
            label = string.Empty;

            //effectively reset the motor/physical unit information to position only and no scalars            
            supportsErrorMapping = false;

            // unitInfo is adjusted in place through its group setters rather than recreated:
            // scalars go back to 1 and motor and physical units to NanoMeters.
            unitInfo.SetMotorScalars(1);
            unitInfo.SetPhysicalScalars(1);

            unitInfo.SetMotorUnits(Unit.NanoMeters);
            unitInfo.SetPhysicalUnits(Unit.NanoMeters);

            defaultAcceleration = new NumberUnitPair(double.NaN, Unit.NoUnits);
            defaultVelocity = new NumberUnitPair(double.NaN, Unit.NoUnits);
            maximumAcceleration = new NumberUnitPair(double.NaN, Unit.NoUnits);
            maximumVelocity = new NumberUnitPair(double.NaN, Unit.NoUnits);
            positionLowerLimit = new NumberUnitPair(double.NaN, Unit.NoUnits);
            positionUpperLimit = new NumberUnitPair(double.NaN, Unit.NoUnits);
        }

        #endregion Methods 

        /// <summary>
        /// Supplies the value that ReadSection stores as the axis id.
        /// </summary>
        protected abstract int ReadAxisId(ConfigurationSection section);

        /// <summary>
        /// Chooses which AxisUnitInfo.GetMatching method GetNumberUnitPairAndWarn uses to check a
        /// pair's unit.
        /// </summary>
        protected enum UnitType
        {
            Position,
            Velocity,
            Acceleration,
            Jerk
        }

        /// <summary>
        /// Applies one unit key to unitInfo. NoUnits, whether from a missing key or an unparsable
        /// one, leaves unitInfo unchanged. A key passed in that matches no case is read and then
        /// ignored. An ArgumentException from a setter is logged and only that setting is skipped,
        /// so the remaining keys still load.
        /// </summary>
        private void UpdateUnitInfo(ConfigurationSection section, string key)
        {
            Unit result = GetUnitAndWarn(section, key);
            if (result != Unit.NoUnits)
            {
                try
                {
                    switch (key)
                    {
                        case DefaultUnitsKey:
                            unitInfo.SetMotorUnits(result);
                            unitInfo.SetPhysicalUnits(result);
                            break;
                        case MotorUnitsKey:
                            unitInfo.SetMotorUnits(result);
                            break;
                        case MotorPositionUnitKey:
                            unitInfo.MotorPositionUnit = result;
                            break;
                        case MotorVelocityUnitKey:
                            unitInfo.MotorVelocityUnit = result;
                            break;
                        case MotorAccelerationUnitKey:
                            unitInfo.MotorAccelerationUnit = result;
                            break;
                        case MotorJerkUnitKey:
                            unitInfo.MotorJerkUnit = result;
                            break;
                        case PhysicalUnitsKey:
                            unitInfo.SetPhysicalUnits(result);
                            break;
                        case PhysicalPositionUnitKey:
                            unitInfo.PhysicalPositionUnit = result;
                            break;
                        case PhysicalVelocityUnitKey:
                            unitInfo.PhysicalVelocityUnit = result;
                            break;
                        case PhysicalAccelerationUnitKey:
                            unitInfo.PhysicalAccelerationUnit = result;
                            break;
                        case PhysicalJerkUnitKey:
                            unitInfo.PhysicalJerkUnit = result;
                            break;
                    }
                }
                catch (ArgumentException x)
                {
                    if (log.IsWarnEnabled)
                    {
                        string formattedMessage = ExceptionFormatter.FormatDescription("Error updating " + key + " information", x);
                        log.Warn(formattedMessage, x);
                    }
                }
            }
        }

        /// <summary>
        /// Applies one scalar key to unitInfo in the same way. NaN, from a missing key, a bad
        /// number or a literal "NaN", leaves the scalar as it is. An ArgumentException from a
        /// setter costs only that one key.
        /// </summary>
        private void UpdateScalarInfo(ConfigurationSection section, string key)
        {
            double result = GetDoubleAndWarn(section, key, numberFormatInfo);
            if (!double.IsNaN(result))
            {
                try
                {
                    switch (key)
                    {
                        case DefaultScalarsKey:
                            unitInfo.SetMotorScalars(result);
                            unitInfo.SetPhysicalScalars(result);
                            break;
                        case MotorScalarsKey:
                            unitInfo.SetMotorScalars(result);
                            break;
                        case MotorPositionScalarKey:
                            unitInfo.MotorPositionScalar = result;
                            break;
                        case MotorVelocityScalarKey:
                            unitInfo.MotorVelocityScalar = result;
                            break;
                        case MotorAccelerationScalarKey:
                            unitInfo.MotorAccelerationScalar = result;
                            break;
                        case MotorJerkScalarKey:
                            unitInfo.MotorJerkScalar = result;
                            break;
                        case PhysicalScalarsKey:
                            unitInfo.SetPhysicalScalars(result);
                            break;
                        case PhysicalPositionScalarKey:
                            unitInfo.PhysicalPositionScalar = result;
                            break;
                        case PhysicalVelocityScalarKey:
                            unitInfo.PhysicalVelocityScalar = result;
                            break;
                        case PhysicalAccelerationScalarKey:
                            unitInfo.PhysicalAccelerationScalar = result;
                            break;
                        case PhysicalJerkScalarKey:
                            unitInfo.PhysicalJerkScalar = result;
                            break;
                    }
                }
                catch (ArgumentException x)
                {
                    if (log.IsWarnEnabled)
                    {
                        string formattedMessage = ExceptionFormatter.FormatDescription("Error updating " + key + " information", x);
                        log.Warn(formattedMessage, x);
                    }
                }
            }
        }
    }
}
