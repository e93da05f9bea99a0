/*
 * Holds an axis's unit setup by value as four motor and four physical unit and scale pairs, one
 * each for position, velocity, acceleration and jerk. A static table is built once and maps every
 * known unit of any of the four kinds to its row. This lets any member of a row find the matching
 * unit of another kind. Constructors, unit setters and the SetXUnits methods all pass their input
 * through the GetMatching lookups, which throw for units outside the table, while every scalar
 * check rejects zero and negatives. Equality, hashing and text output all cover the same sixteen
 * fields.
 */
namespace Ellalin.Metrology.Motion
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Ellalin.Metrology.Analysis.Interop;

    /// <summary>
    /// Being a struct, a copy returned from a property or passed to a method is changed on its own,
    /// and setter calls on such a copy leave the original as it was. A value made without a
    /// constructor skips every check and holds zero scalars.
    /// </summary>
    public struct AxisUnitInfo
    {
        #region Private Classes

        /// <summary>
        /// One row of the table: a position unit and its velocity, acceleration and jerk
        /// counterparts. The same instance is stored under every key of the row, so a lookup by any
        /// of the four yields the same set.
        /// </summary>
        private class UnitMap
        {
            #region Public Properties

            public Unit Position { get; set; }

            public Unit Velocity { get; set; }

            public Unit Acceleration { get; set; }

            public Unit Jerk { get; set; }

            #endregion Public Properties
        }

        /// <summary>
        /// Keyed by every unit of every row, not only by position units. This is what lets a
        /// velocity unit such as Unit.InchesPerSecond resolve to Unit.Inches or to
        /// Unit.InchesPerSec3.
        /// </summary>
        private class UnitMapDictionary : Dictionary<Unit, UnitMap>
        {
            #region Public Constructors

            /// <summary>
            /// Builds all rows at construction. Dictionary.Add throws on a repeated key, so each
            /// unit may appear in only one row and only once; otherwise the static field
            /// initialiser fails and any use of the struct fails with a type initialisation error.
            /// </summary>
            public UnitMapDictionary()
            {
                //add the dimensionless unit
                AddToDictionary(Unit.NoUnits);

                // Each call adds one row; for example Unit.MilliMeters, Unit.MilliMetersPerSecond and the
                // rest of their row all map to the row whose Jerk is
                // Unit.MilliMetersPerSec3.
                AddToDictionary(Unit.Inches, Unit.InchesPerSecond, Unit.InchesPerSec2, Unit.InchesPerSec3);
                AddToDictionary(Unit.MilliMeters, Unit.MilliMetersPerSecond, Unit.MilliMetersPerSec2, Unit.MilliMetersPerSec3);
                AddToDictionary(Unit.Degrees, Unit.DegreesPerSecond, Unit.DegreesPerSec2, Unit.DegreesPerSec3);
                AddToDictionary(Unit.Radians, Unit.RadiansPerSecond, Unit.RadiansPerSec2, Unit.RadiansPerSec3);
                AddToDictionary(Unit.ArcSeconds, Unit.ArcSecondsPerSecond, Unit.ArcSecondsPerSec2, Unit.ArcSecondsPerSec3);
                AddToDictionary(Unit.Revolutions, Unit.RevolutionsPerSecond, Unit.RevolutionsPerSec2, Unit.RevolutionsPerSec3);
                AddToDictionary(Unit.MicroMeters, Unit.MicroMetersPerSecond, Unit.MicroMetersPerSec2, Unit.MicroMetersPerSec3);
                AddToDictionary(Unit.NanoMeters, Unit.NanoMetersPerSecond, Unit.NanoMetersPerSec2, Unit.NanoMetersPerSec3);
                AddToDictionary(Unit.Mils, Unit.MilsPerSecond, Unit.MilsPerSec2, Unit.MilsPerSec3); //does not contain an ideal factor
                AddToDictionary(Unit.MicroInches, Unit.MicroInchesPerSecond, Unit.MicroInchesPerSec2, Unit.MicroInchesPerSec3);
                AddToDictionary(Unit.MicroRadians, Unit.MicroRadiansPerSecond, Unit.MicroRadiansPerSec2, Unit.MicroRadiansPerSec3);
                AddToDictionary(Unit.NanoRadians, Unit.NanoRadiansPerSecond, Unit.NanoRadiansPerSec2, Unit.NanoRadiansPerSec3);
                AddToDictionary(Unit.ArcMinutes, Unit.ArcMinutesPerSecond, Unit.ArcMinutesPerSec2, Unit.ArcMinutesPerSec3);
                AddToDictionary(Unit.MilliArcSeconds, Unit.MilliArcSecondsPerSecond, Unit.MilliArcSecondsPerSec2, Unit.MilliArcSecondsPerSec3);
                AddToDictionary(Unit.MicroArcSeconds, Unit.MicroArcSecondsPerSecond, Unit.MicroArcSecondsPerSec2, Unit.MicroArcSecondsPerSec3);
                AddToDictionary(Unit.NanoArcSeconds, Unit.NanoArcSecondsPerSecond, Unit.NanoArcSecondsPerSec2, Unit.NanoArcSecondsPerSec3);
                AddToDictionary(Unit.MilliRadians, Unit.MilliRadiansPerSecond, Unit.MilliRadiansPerSec2, Unit.MilliRadiansPerSec3);
            }

            #endregion Public Constructors

            #region Private Methods

            /// <summary>
            /// Creates one shared row and registers it under all four units, so the four arguments
            /// must differ from each other and from every key already added.
            /// </summary>
            private void AddToDictionary(Unit position, Unit velocity, Unit acceleration, Unit jerk)
            {
                UnitMap map = new UnitMap()
                {
                    Position = position,
                    Velocity = velocity,
                    Acceleration = acceleration,
                    Jerk = jerk
                };

                this.Add(position, map);
                this.Add(velocity, map);
                this.Add(acceleration, map);
                this.Add(jerk, map);
            }

            /// <summary>
            /// Registers one unit as its own position, velocity, acceleration and jerk under a
            /// single key; with it, GetMatchingVelocityUnit(Unit.NoUnits) returns Unit.NoUnits.
            /// </summary>
            private void AddToDictionary(Unit unit)
            {
                UnitMap map = new UnitMap()
                {
                    Position = unit,
                    Velocity = unit,
                    Acceleration = unit,
                    Jerk = unit
                };

                this.Add(unit, map);
            }

            #endregion Private Methods
        }

        #endregion Private Classes

        #region Private Fields

        /// <summary>
        /// Shared by every instance and built once when the type is first used; after construction
        /// it is only read, by the lookup and validity methods.
        /// </summary>
        private readonly static UnitMapDictionary UnitDictionary = new UnitMapDictionary();

        /// <summary>
        /// Each of the eight unit fields holds a unit of its own kind, because the constructor and
        /// every setter store the result of the matching lookup rather than the raw argument.
        /// </summary>
        private Unit motorPositionUnit;

        private Unit motorVelocityUnit;

        private Unit motorAccelerationUnit;

        private Unit motorJerkUnit;

        private Unit physicalPositionUnit;

        private Unit physicalVelocityUnit;

        private Unit physicalAccelerationUnit;

        private Unit physicalJerkUnit;

        /// <summary>
        /// The eight scalars are strictly positive whenever they were set through the constructor
        /// or a setter. They are kept per kind, but the constructor and SetMotorScalars or
        /// SetPhysicalScalars give all four of a side the same value.
        /// </summary>
        private double motorPositionScalar;

        private double motorVelocityScalar;

        private double motorAccelerationScalar;

        private double motorJerkScalar;

        private double physicalPositionScalar;

        private double physicalVelocityScalar;

        private double physicalAccelerationScalar;

        private double physicalJerkScalar;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Uses one unit and one scalar for both sides; for example new AxisUnitInfo(Unit.MilliMeters,
        /// 1000.0) gives mm and the per-second, squared and cubed mm units on both sides, each with
        /// scalar 1000.
        /// </summary>
        public AxisUnitInfo(Unit units, double scalars)
            : this(units, units, scalars, scalars)
        {
        }

        /// <summary>
        /// Checks both scalars before any field is set, then expands each unit argument into its
        /// row. Either argument may be of any kind: passing Unit.DegreesPerSecond as physicalUnits
        /// still yields Unit.Degrees for physical position. An unknown unit throws ArgumentException
        /// from the lookup.
        /// </summary>
        public AxisUnitInfo(Unit motorUnits, Unit physicalUnits, double motorScalars, double physicalScalars)
        {
            if (motorScalars <= 0.0)
            {
                throw new ArgumentException("Value is less than zero.", "motorScalars");
            }

            if (physicalScalars <= 0.0)
            {
                throw new ArgumentException("Value is less than zero.", "physicalScalars");
            }

            this.motorPositionUnit = GetMatchingPositionUnit(motorUnits);
            this.motorVelocityUnit = GetMatchingVelocityUnit(motorUnits);
            this.motorAccelerationUnit = GetMatchingAccelerationUnit(motorUnits);
            this.motorJerkUnit = GetMatchingJerkUnit(motorUnits);

            this.physicalPositionUnit = GetMatchingPositionUnit(physicalUnits);
            this.physicalVelocityUnit = GetMatchingVelocityUnit(physicalUnits);
            this.physicalAccelerationUnit = GetMatchingAccelerationUnit(physicalUnits);
            this.physicalJerkUnit = GetMatchingJerkUnit(physicalUnits);

            // All four kinds on a side start with the same scalar; the per-kind setters can change
            // them one at a time afterwards.
            this.motorPositionScalar = motorScalars;
            this.motorVelocityScalar = motorScalars;
            this.motorAccelerationScalar = motorScalars;
            this.motorJerkScalar = motorScalars;

            this.physicalPositionScalar = physicalScalars;
            this.physicalVelocityScalar = physicalScalars;
            this.physicalAccelerationScalar = physicalScalars;
            this.physicalJerkScalar = physicalScalars;
        }

        #endregion Public Constructors

        #region Public Properties

        public double MotorAccelerationScalar
        {
            get
            {
                return this.motorAccelerationScalar; 
            }

            // Throws before assigning, so a rejected value leaves the previous scalar in place;
            // zero is rejected as well as negatives.
            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Value is less than zero.");
                }

                this.motorAccelerationScalar = value;
            }
        }

        public Unit MotorAccelerationUnit
        {
            get
            {
                return this.motorAccelerationUnit; 
            }

            // Stores the acceleration unit of the row the value belongs to, so both Unit.Inches and
            // Unit.InchesPerSecond store Unit.InchesPerSec2. The other three motor units
            // are untouched, so a side can end up mixing units from different rows.
            set
            {
                this.motorAccelerationUnit = GetMatchingAccelerationUnit(value);
            }
        }

        public double MotorJerkScalar
        {
            get
            {
                return this.motorJerkScalar; 
            }

            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Value is less than zero.");
                }

                this.motorJerkScalar = value;
            }
        }

        public Unit MotorJerkUnit
        {
            get
            {
                return this.motorJerkUnit; 
            }

            // Any unit of a row is accepted and reduced to that row's jerk unit; an unknown unit
            // throws from the lookup and leaves the field unchanged.
            set
            {
                this.motorJerkUnit = GetMatchingJerkUnit(value); 
            }
        }

        public double MotorPositionScalar
        {
            get
            {
                return this.motorPositionScalar; 
            }

            // Only this scalar changes; the other motor scalars keep their values, so they can
            // differ after this call.
            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Value is less than zero.");
                }

                this.motorPositionScalar = value;
            }
        }

        public Unit MotorPositionUnit
        {
            get
            {
                return this.motorPositionUnit; 
            }

            // Passing Unit.RadiansPerSec3 stores Unit.Radians.
            set
            {
                this.motorPositionUnit = GetMatchingPositionUnit(value);
            }
        }

        public double MotorVelocityScalar
        {
            get
            {
                return this.motorVelocityScalar; 
            }

            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Value is less than zero.");
                }

                this.motorVelocityScalar = value;
            }
        }

        public Unit MotorVelocityUnit
        {
            get
            {
                return this.motorVelocityUnit; 
            }

            // Reduces the value to its row's velocity unit; Unit.NanoMeters gives
            // Unit.NanoMetersPerSecond.
            set
            {
                this.motorVelocityUnit = GetMatchingVelocityUnit(value);
            }
        }

        public double PhysicalAccelerationScalar
        {
            get
            {
                return this.physicalAccelerationScalar; 
            }

            // Same positivity rule as the motor scalars, and the physical scalars are checked
            // independently of them.
            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Value is less than zero.");
                }

                this.physicalAccelerationScalar = value;
            }
        }

        public Unit PhysicalAccelerationUnit
        {
            get
            {
                return this.physicalAccelerationUnit; 
            }

            set
            {
                this.physicalAccelerationUnit = GetMatchingAccelerationUnit(value);
            }
        }

        public double PhysicalJerkScalar
        {
            get
            {
                return this.physicalJerkScalar; 
            }

            set
            {
                // Compares against integer zero, which converts to 0.0, so the rule is the same as
                // for the other scalars.
                if (value <= 0)
                {
                    throw new ArgumentException("Value is less than zero.");
                }

                this.physicalJerkScalar = value;
            }
        }

        public Unit PhysicalJerkUnit
        {
            get
            {
                return this.physicalJerkUnit; 
            }

            // Like the motor jerk setter, this changes only the physical jerk unit, not the rest
            // of the physical row.
            set
            {
                this.physicalJerkUnit = GetMatchingJerkUnit(value); 
            }
        }

        public double PhysicalPositionScalar
        {
            get
            {
                return this.physicalPositionScalar; 
            }

            set
            {
                if (value <= 0)
                {
                    throw new ArgumentException("Value is less than zero.");
                }

                this.physicalPositionScalar = value;
            }
        }

        public Unit PhysicalPositionUnit
        {
            get
            {
                return this.physicalPositionUnit; 
            }

            // Any unit of a row gives that row's position unit, so Unit.DegreesPerSec2
            // stores Unit.Degrees.
            set
            {
                this.physicalPositionUnit = GetMatchingPositionUnit(value);
            }
        }

        public double PhysicalVelocityScalar
        {
            get
            {
                return this.physicalVelocityScalar; 
            }

            set
            {
                if (value <= 0)
                {
                    throw new ArgumentException("Value is less than zero.");
                }

                this.physicalVelocityScalar = value;
            }
        }

        public Unit PhysicalVelocityUnit
        {
            get
            {
                return this.physicalVelocityUnit; 
            }

            // An unknown unit throws ArgumentException and the previous physical velocity unit
            // stays.
            set
            {
                this.physicalVelocityUnit = GetMatchingVelocityUnit(value);
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns the position unit of the row that contains unit; for example
        /// Unit.NanoMetersPerSec2 gives Unit.NanoMeters. The key is checked first, so an
        /// unknown unit raises ArgumentException naming the unit instead of the indexer's
        /// KeyNotFoundException.
        /// </summary>
        public static Unit GetMatchingPositionUnit(Unit unit)
        {
            if (AxisUnitInfo.UnitDictionary.ContainsKey(unit))
            {
                return AxisUnitInfo.UnitDictionary[unit].Position;
            }
            else
            {
                throw new ArgumentException("Unknown or invalid unit: " + unit, "unit");
            }
        }

        /// <summary>
        /// Same lookup, reading Velocity; Unit.MicroMetersPerSec3 gives
        /// Unit.MicroMetersPerSecond.
        /// </summary>
        public static Unit GetMatchingVelocityUnit(Unit unit)
        {
            if (AxisUnitInfo.UnitDictionary.ContainsKey(unit))
            {
                return AxisUnitInfo.UnitDictionary[unit].Velocity;
            }
            else
            {
                throw new ArgumentException("Unknown or invalid unit: " + unit, "unit");
            }
        }

        /// <summary>
        /// Same lookup, reading Acceleration; a position or jerk unit of a row both lead to that
        /// row's squared unit.
        /// </summary>
        public static Unit GetMatchingAccelerationUnit(Unit unit)
        {
            if (AxisUnitInfo.UnitDictionary.ContainsKey(unit))
            {
                return AxisUnitInfo.UnitDictionary[unit].Acceleration;
            }
            else
            {
                throw new ArgumentException("Unknown or invalid unit: " + unit, "unit");
            }
        }

        /// <summary>
        /// Same lookup, reading Jerk; Unit.NoUnits gives Unit.NoUnits because its row holds it in all
        /// four places.
        /// </summary>
        public static Unit GetMatchingJerkUnit(Unit unit)
        {
            if (AxisUnitInfo.UnitDictionary.ContainsKey(unit))
            {
                return AxisUnitInfo.UnitDictionary[unit].Jerk;
            }
            else
            {
                throw new ArgumentException("Unknown or invalid unit: " + unit, "unit");
            }
        }

        /// <summary>
        /// True only when unit is itself the position unit of its row. Unit.MilliMeters gives true;
        /// Unit.MilliMetersPerSecond gives false because its row's Position is Unit.MilliMeters. An unknown
        /// unit gives false instead of throwing. Only the static table is read, no instance state.
        /// </summary>
        public static bool IsValidMotorPositionUnit(Unit unit)
        {
            if (AxisUnitInfo.UnitDictionary.ContainsKey(unit))
            {
                return AxisUnitInfo.UnitDictionary[unit].Position == unit;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True only for a row's velocity unit; Unit.MilliMeters gives false here because its row's Velocity
        /// is Unit.MilliMetersPerSecond.
        /// </summary>
        public static bool IsValidMotorVelocityUnit(Unit unit)
        {
            if (AxisUnitInfo.UnitDictionary.ContainsKey(unit))
            {
                return AxisUnitInfo.UnitDictionary[unit].Velocity == unit;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unit.NoUnits passes this and the other three checks, since its row stores it as every kind.
        /// </summary>
        public static bool IsValidMotorAccelerationUnit(Unit unit)
        {
            if (AxisUnitInfo.UnitDictionary.ContainsKey(unit))
            {
                return AxisUnitInfo.UnitDictionary[unit].Acceleration == unit;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True only for a row's cubed unit; an unknown unit returns false rather than throwing.
        /// </summary>
        public static bool IsValidMotorJerkUnit(Unit unit)
        {
            if (AxisUnitInfo.UnitDictionary.ContainsKey(unit))
            {
                return AxisUnitInfo.UnitDictionary[unit].Jerk == unit;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks once up front, then goes through the four property setters. Those apply the same
        /// test, so none can throw partway, and the four motor scalars are always left equal.
        /// </summary>
        public void SetMotorScalars(double value)
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("Value is less than zero." , "value");
            }

            this.MotorPositionScalar = value;
            this.MotorVelocityScalar = value;
            this.MotorAccelerationScalar = value;
            this.MotorJerkScalar = value;
        }

        /// <summary>
        /// Each lookup runs here and again inside the setter; a position unit maps to itself, so
        /// the second lookup changes nothing. An unknown unit throws at the first lookup before any
        /// field changes.
        /// </summary>
        public void SetMotorUnits(Unit unit)
        {
            this.MotorPositionUnit = GetMatchingPositionUnit(unit);
            this.MotorVelocityUnit = GetMatchingVelocityUnit(unit);
            this.MotorAccelerationUnit = GetMatchingAccelerationUnit(unit);
            this.MotorJerkUnit = GetMatchingJerkUnit(unit);
        }

        /// <summary>
        /// Same pattern as SetMotorScalars; after it returns the four physical scalars are equal
        /// and the motor scalars are untouched.
        /// </summary>
        public void SetPhysicalScalars(double value)
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("Value is less than zero." , "value");
            }

            this.PhysicalPositionScalar = value;
            this.PhysicalVelocityScalar = value;
            this.PhysicalAccelerationScalar = value;
            this.PhysicalJerkScalar = value;
        }

        /// <summary>
        /// Any unit of a row sets the whole physical row; for example Unit.RevolutionsPerSecond
        /// sets revolution and its per-second, squared and cubed units.
        /// </summary>
        public void SetPhysicalUnits(Unit unit)
        {
            this.PhysicalPositionUnit = GetMatchingPositionUnit(unit);
            this.PhysicalVelocityUnit = GetMatchingVelocityUnit(unit);
            this.PhysicalAccelerationUnit = GetMatchingAccelerationUnit(unit);
            this.PhysicalJerkUnit = GetMatchingJerkUnit(unit);
        }

        #endregion Public Methods

        #region Overridden Methods

        /// <summary>
        /// Rejects null and any other runtime type before the unboxing cast, so comparing with
        /// another boxed type returns false instead of throwing. All sixteen fields are compared
        /// exactly, doubles included, so scalars of 0.1 + 0.2 and 0.3 count as different.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj.GetType() == this.GetType()))
            {
                return false;
            }

            AxisUnitInfo axisInfo = (AxisUnitInfo)obj;

            return this.motorPositionUnit == axisInfo.MotorPositionUnit &&
                   this.motorVelocityUnit == axisInfo.MotorVelocityUnit &&
                   this.motorAccelerationUnit == axisInfo.MotorAccelerationUnit &&
                   this.motorJerkUnit == axisInfo.MotorJerkUnit &&
                   this.physicalPositionUnit == axisInfo.PhysicalPositionUnit &&
                   this.physicalVelocityUnit == axisInfo.PhysicalVelocityUnit &&
                   this.physicalAccelerationUnit == axisInfo.PhysicalAccelerationUnit &&
                   this.physicalJerkUnit == axisInfo.PhysicalJerkUnit &&
                   this.motorPositionScalar == axisInfo.MotorPositionScalar &&
                   this.motorVelocityScalar == axisInfo.MotorVelocityScalar &&
                   this.motorAccelerationScalar == axisInfo.MotorAccelerationScalar &&
                   this.motorJerkScalar == axisInfo.MotorJerkScalar &&
                   this.physicalPositionScalar == axisInfo.PhysicalPositionScalar &&
                   this.physicalVelocityScalar == axisInfo.PhysicalVelocityScalar &&
                   this.physicalAccelerationScalar == axisInfo.PhysicalAccelerationScalar &&
                   this.physicalJerkScalar == axisInfo.PhysicalJerkScalar;
        }

        /// <summary>
        /// Writes the motor side and then the physical side as scalar and unit pairs separated by
        /// "; ", with nothing after the last pair. Numbers are formatted with the current culture,
        /// so the decimal mark can be a comma.
        /// </summary>
        public override string ToString()
        {
            StringBuilder build = new StringBuilder();

            build.AppendFormat("{0} {1}; ", this.motorPositionScalar, this.motorPositionUnit);
            build.AppendFormat("{0} {1}; ", this.motorVelocityScalar, this.motorVelocityUnit);
            build.AppendFormat("{0} {1}; ", this.motorAccelerationScalar, this.motorAccelerationUnit);
            build.AppendFormat("{0} {1}; ", this.motorJerkScalar, this.motorJerkUnit);

            build.AppendFormat("{0} {1}; ", this.physicalPositionScalar, this.physicalPositionUnit);
            build.AppendFormat("{0} {1}; ", this.physicalVelocityScalar, this.physicalVelocityUnit);
            build.AppendFormat("{0} {1}; ", this.physicalAccelerationScalar, this.physicalAccelerationUnit);
            build.AppendFormat("{0} {1}", this.physicalJerkScalar, this.physicalJerkUnit);

            return build.ToString();
        }

        /// <summary>
        /// Hashes the text of ToString. Values equal under Equals print alike and share a hash;
        /// printing anything that Equals ignores would give equal values different hashes. The
        /// result depends on the current culture's number format.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        #endregion Overridden Methods

        #region Public Operators

        /// <summary>
        /// Performs the same sixteen comparisons as Equals without boxing or a type check, so both
        /// must be kept in step when fields change.
        /// </summary>
        public static bool operator ==(AxisUnitInfo first, AxisUnitInfo second)
        {
            return first.motorPositionUnit == second.MotorPositionUnit &&
                   first.motorVelocityUnit == second.MotorVelocityUnit &&
                   first.motorAccelerationUnit == second.MotorAccelerationUnit &&
                   first.motorJerkUnit == second.MotorJerkUnit &&
                   first.physicalPositionUnit == second.PhysicalPositionUnit &&
                   first.physicalVelocityUnit == second.PhysicalVelocityUnit &&
                   first.physicalAccelerationUnit == second.PhysicalAccelerationUnit &&
                   first.physicalJerkUnit == second.PhysicalJerkUnit &&
                   first.motorPositionScalar == second.MotorPositionScalar &&
                   first.motorVelocityScalar == second.MotorVelocityScalar &&
                   first.motorAccelerationScalar == second.MotorAccelerationScalar &&
                   first.motorJerkScalar == second.MotorJerkScalar &&
                   first.physicalPositionScalar == second.PhysicalPositionScalar &&
                   first.physicalVelocityScalar == second.PhysicalVelocityScalar &&
                   first.physicalAccelerationScalar == second.PhysicalAccelerationScalar &&
                   first.physicalJerkScalar == second.PhysicalJerkScalar;
        }
        
        /// <summary>
        /// Defined as the negation of ==, so it follows any change made there.
        /// </summary>
        public static bool operator != (AxisUnitInfo first, AxisUnitInfo second)
        {
            return !(first == second);
        }

        #endregion Public Operators

    }
}
