// Stands in for the native unit managers of the analysis core (Ellalin.Metrology.Analysis.Core.UnitManager,
// ManagerRecord, UnitNumber and the unit converter objects): unit tables, base units, motor scale factors and
// the NativeMethods entry points the unit wrappers call.
using System;
using System.Collections.Generic;
using System.Linq;
using Ellalin.Metrology.Analysis.Core.StandIn;
using Unit = Ellalin.Metrology.Analysis.Interop.Unit;

namespace Ellalin.Metrology.Analysis.Core
{
    /// <summary>Native unit manager (its state is a UnitFamily).</summary>
    public partial struct UnitManager { }
    /// <summary>Native manager record: the same object as the unit manager it records.</summary>
    public partial struct ManagerRecord { }
    /// <summary>Native number: a value held in the base unit of its manager.</summary>
    public unsafe partial struct UnitNumber
    {
        public double Value;
        public UnitManager* Manager;
    }
}

namespace Ellalin.Metrology.Analysis.Core.StandIn
{
    /// <summary>Physical dimension of a unit.</summary>
    public enum Dim
    {
        None, Length, Velocity, Acceleration, Jerk, Angle, AngularVelocity, AngularAcceleration, AngularJerk,
        Temperature, Pressure, Time, Frequency, Counts, MotorCounts, MotorCountsPerSecond, MotorCountsPerSec2, MotorCountsPerSec3,
        Percent, Area, Volume, Pixels, Fringes, Waves,
    }

    /// <summary>The kinds of unit managers the converters create.</summary>
    public enum UnitKind
    {
        NoUnits, Linear, Velocity, Acceleration, Jerk, Angle, AngularVelocity, AngularAcceleration, AngularJerk,
        Temperature, Pressure, Time, Frequency, Counts, Percent, Area, Volume,
        MotorPosition, MotorVelocity, MotorAcceleration, MotorJerk,
    }

    /// <summary>Unit table: dimension, factor to the SI unit of the dimension and offset (temperatures).</summary>
    public static class UnitTable
    {
        struct Entry { public Dim Dim; public double Factor; public double Offset; }
        static readonly Dictionary<Unit, Entry> table = new Dictionary<Unit, Entry>();

        static void Add(Dim d, Unit u, double f, double offset = 0.0) { table[u] = new Entry { Dim = d, Factor = f, Offset = offset }; }

        static void Family(Dim pos, Dim vel, Dim acc, Dim jerk, double f, Unit p, Unit v, Unit a, Unit j)
        {
            Add(pos, p, f); Add(vel, v, f); Add(acc, a, f); Add(jerk, j, f);
        }

        static UnitTable()
        {
            const double inch = 0.0254;
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1.0, Unit.Meters, Unit.MetersPerSecond, Unit.MetersPerSec2, Unit.MetersPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1e-2, Unit.CentiMeters, Unit.CentiMetersPerSecond, Unit.CentiMetersPerSec2, Unit.CentiMetersPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1e-3, Unit.MilliMeters, Unit.MilliMetersPerSecond, Unit.MilliMetersPerSec2, Unit.MilliMetersPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1e-6, Unit.MicroMeters, Unit.MicroMetersPerSecond, Unit.MicroMetersPerSec2, Unit.MicroMetersPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1e-9, Unit.NanoMeters, Unit.NanoMetersPerSecond, Unit.NanoMetersPerSec2, Unit.NanoMetersPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1e-10, Unit.Angstroms, Unit.AngstromsPerSecond, Unit.AngstromsPerSec2, Unit.AngstromsPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 12 * inch, Unit.Feet, Unit.FeetPerSecond, Unit.FeetPerSec2, Unit.FeetPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, inch, Unit.Inches, Unit.InchesPerSecond, Unit.InchesPerSec2, Unit.InchesPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1e-3 * inch, Unit.Mils, Unit.MilsPerSecond, Unit.MilsPerSec2, Unit.MilsPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1e-6 * inch, Unit.MicroInches, Unit.MicroInchesPerSecond, Unit.MicroInchesPerSec2, Unit.MicroInchesPerSec3);
            Family(Dim.Length, Dim.Velocity, Dim.Acceleration, Dim.Jerk, 1e-9 * inch, Unit.NanoInches, Unit.NanoInchesPerSecond, Unit.NanoInchesPerSec2, Unit.NanoInchesPerSec3);
            const double deg = Math.PI / 180.0;
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 1.0, Unit.Radians, Unit.RadiansPerSecond, Unit.RadiansPerSec2, Unit.RadiansPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 1e-3, Unit.MilliRadians, Unit.MilliRadiansPerSecond, Unit.MilliRadiansPerSec2, Unit.MilliRadiansPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 1e-6, Unit.MicroRadians, Unit.MicroRadiansPerSecond, Unit.MicroRadiansPerSec2, Unit.MicroRadiansPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 1e-9, Unit.NanoRadians, Unit.NanoRadiansPerSecond, Unit.NanoRadiansPerSec2, Unit.NanoRadiansPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, deg, Unit.Degrees, Unit.DegreesPerSecond, Unit.DegreesPerSec2, Unit.DegreesPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 1e-3 * deg, Unit.MilliDegrees, Unit.MilliDegreesPerSecond, Unit.MilliDegreesPerSec2, Unit.MilliDegreesPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, deg / 60.0, Unit.ArcMinutes, Unit.ArcMinutesPerSecond, Unit.ArcMinutesPerSec2, Unit.ArcMinutesPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, deg / 3600.0, Unit.ArcSeconds, Unit.ArcSecondsPerSecond, Unit.ArcSecondsPerSec2, Unit.ArcSecondsPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 1e-3 * deg / 3600.0, Unit.MilliArcSeconds, Unit.MilliArcSecondsPerSecond, Unit.MilliArcSecondsPerSec2, Unit.MilliArcSecondsPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 1e-6 * deg / 3600.0, Unit.MicroArcSeconds, Unit.MicroArcSecondsPerSecond, Unit.MicroArcSecondsPerSec2, Unit.MicroArcSecondsPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 1e-9 * deg / 3600.0, Unit.NanoArcSeconds, Unit.NanoArcSecondsPerSecond, Unit.NanoArcSecondsPerSec2, Unit.NanoArcSecondsPerSec3);
            Family(Dim.Angle, Dim.AngularVelocity, Dim.AngularAcceleration, Dim.AngularJerk, 2 * Math.PI, Unit.Revolutions, Unit.RevolutionsPerSecond, Unit.RevolutionsPerSec2, Unit.RevolutionsPerSec3);
            Add(Dim.Temperature, Unit.Kelvin, 1.0);
            Add(Dim.Temperature, Unit.Celsius, 1.0, 273.15);
            Add(Dim.Temperature, Unit.Fahrenheit, 5.0 / 9.0, 273.15 - 32.0 * 5.0 / 9.0);
            Add(Dim.Pressure, Unit.Pascal, 1.0); Add(Dim.Pressure, Unit.Hectopascal, 100.0); Add(Dim.Pressure, Unit.Kilopascal, 1e3);
            Add(Dim.Pressure, Unit.Megapascal, 1e6); Add(Dim.Pressure, Unit.Millibar, 100.0); Add(Dim.Pressure, Unit.Bar, 1e5);
            Add(Dim.Pressure, Unit.PoundsPerSquareInch, 6894.757293168); Add(Dim.Pressure, Unit.Torr, 101325.0 / 760.0);
            Add(Dim.Pressure, Unit.CentimetersMercury, 1333.22387415); Add(Dim.Pressure, Unit.InchesMercury, 3386.388640341);
            Add(Dim.Time, Unit.Seconds, 1.0); Add(Dim.Time, Unit.MilliSeconds, 1e-3); Add(Dim.Time, Unit.MicroSeconds, 1e-6);
            Add(Dim.Time, Unit.Minutes, 60.0); Add(Dim.Time, Unit.Hours, 3600.0);
            Add(Dim.Frequency, Unit.Hertz, 1.0); Add(Dim.Frequency, Unit.KiloHertz, 1e3); Add(Dim.Frequency, Unit.MegaHertz, 1e6);
            Add(Dim.Frequency, Unit.GigaHertz, 1e9); Add(Dim.Frequency, Unit.TeraHertz, 1e12);
            Add(Dim.Counts, Unit.Counts, 1.0);
            Add(Dim.MotorCounts, Unit.MotorCounts, 1.0); Add(Dim.MotorCountsPerSecond, Unit.MotorCountsPerSecond, 1.0);
            Add(Dim.MotorCountsPerSec2, Unit.MotorCountsPerSec2, 1.0); Add(Dim.MotorCountsPerSec3, Unit.MotorCountsPerSec3, 1.0);
            Add(Dim.Percent, Unit.Percent, 1.0);
            Add(Dim.None, Unit.NoUnits, 1.0); Add(Dim.None, Unit.RatioUnscaled, 1.0); Add(Dim.None, Unit.RatioPercent, 1e-2);
            Add(Dim.None, Unit.RatioPartsPerMillion, 1e-6); Add(Dim.None, Unit.RatioPartsPerBillion, 1e-9);
            Add(Dim.Area, Unit.SquareMeters, 1.0); Add(Dim.Area, Unit.SquareMilliMeters, 1e-6); Add(Dim.Area, Unit.SquareMicroMeters, 1e-12);
            Add(Dim.Volume, Unit.CubicMeters, 1.0); Add(Dim.Volume, Unit.CubicMilliMeters, 1e-9); Add(Dim.Volume, Unit.CubicMicroMeters, 1e-18);
            Add(Dim.Pixels, Unit.Pixels, 1.0); Add(Dim.Fringes, Unit.Fringes, 1.0); Add(Dim.Waves, Unit.Waves, 1.0);
        }

        public static bool Known(Unit u) { return table.ContainsKey(u); }
        public static Dim DimOf(Unit u) { Entry e; return table.TryGetValue(u, out e) ? e.Dim : (Dim)(-1); }
        public static IEnumerable<Unit> UnitsOf(Dim d) { return table.Where(kv => kv.Value.Dim == d).Select(kv => kv.Key); }
        public static double ToSi(double v, Unit u) { Entry e = table[u]; return v * e.Factor + e.Offset; }
        public static double FromSi(double v, Unit u) { Entry e = table[u]; return (v - e.Offset) / e.Factor; }

        /// <summary>The unit of the same family as u at the given motion order (0 position .. 3 jerk).</summary>
        public static Unit AtOrder(Unit u, int order)
        {
            Dim d = DimOf(u);
            int o; bool angular;
            if (!Order(d, out o, out angular)) return u;
            Dim target = angular ? Dim.Angle + order : Dim.Length + order;
            Entry e = table[u];
            foreach (var kv in table) if (kv.Value.Dim == target && kv.Value.Factor == e.Factor) return kv.Key;
            return u;
        }

        public static bool Order(Dim d, out int order, out bool angular)
        {
            angular = d >= Dim.Angle && d <= Dim.AngularJerk;
            if (d >= Dim.Length && d <= Dim.Jerk) { order = d - Dim.Length; return true; }
            if (angular) { order = d - Dim.Angle; return true; }
            order = 0; return false;
        }
    }

    /// <summary>State of a native unit manager: base unit, valid units and, for motor units, the scale factor.</summary>
    public sealed class UnitFamily
    {
        public UnitKind Kind;
        public Unit BaseUnit;
        public Dim Dimension;
        /// <summary>Motor managers: motor counts per physical unit.</summary>
        public double ScaleFactor = 1.0;
        /// <summary>Motor managers: the physical unit the scale factor refers to (NotSet when none).</summary>
        public Unit PhysicalUnit = Unit.NotSet;
        public double LateralRes = 1.0;
        public double WaveLength = 0.0;

        static readonly Dim[] motorDims = { Dim.MotorCounts, Dim.MotorCountsPerSecond, Dim.MotorCountsPerSec2, Dim.MotorCountsPerSec3 };
        static readonly Unit[] motorUnits = { Unit.MotorCounts, Unit.MotorCountsPerSecond, Unit.MotorCountsPerSec2, Unit.MotorCountsPerSec3 };

        public static UnitFamily Create(UnitKind kind, Unit unit, double scale)
        {
            var f = new UnitFamily { Kind = kind };
            int motorOrder = kind - UnitKind.MotorPosition;
            if (kind >= UnitKind.MotorPosition)
            {
                f.BaseUnit = motorUnits[motorOrder];
                f.Dimension = motorDims[motorOrder];
                f.ScaleFactor = scale;
                if (UnitTable.Known(unit) && UnitTable.DimOf(unit) != f.Dimension && unit != Unit.NoUnits)
                    f.PhysicalUnit = UnitTable.AtOrder(unit, motorOrder);
                return f;
            }
            f.Dimension = DefaultDim(kind);
            f.BaseUnit = UnitTable.Known(unit) && UnitTable.DimOf(unit) == f.Dimension ? unit : DefaultBase(kind);
            return f;
        }

        static Dim DefaultDim(UnitKind k)
        {
            switch (k)
            {
                case UnitKind.Linear: return Dim.Length;
                case UnitKind.Velocity: return Dim.Velocity;
                case UnitKind.Acceleration: return Dim.Acceleration;
                case UnitKind.Jerk: return Dim.Jerk;
                case UnitKind.Angle: return Dim.Angle;
                case UnitKind.AngularVelocity: return Dim.AngularVelocity;
                case UnitKind.AngularAcceleration: return Dim.AngularAcceleration;
                case UnitKind.AngularJerk: return Dim.AngularJerk;
                case UnitKind.Temperature: return Dim.Temperature;
                case UnitKind.Pressure: return Dim.Pressure;
                case UnitKind.Time: return Dim.Time;
                case UnitKind.Frequency: return Dim.Frequency;
                case UnitKind.Counts: return Dim.Counts;
                case UnitKind.Percent: return Dim.Percent;
                case UnitKind.Area: return Dim.Area;
                case UnitKind.Volume: return Dim.Volume;
                default: return Dim.None;
            }
        }

        static Unit DefaultBase(UnitKind k)
        {
            switch (k)
            {
                case UnitKind.Linear: return Unit.MilliMeters;
                case UnitKind.Velocity: return Unit.MilliMetersPerSecond;
                case UnitKind.Acceleration: return Unit.MilliMetersPerSec2;
                case UnitKind.Jerk: return Unit.MilliMetersPerSec3;
                case UnitKind.Angle: return Unit.Radians;
                case UnitKind.AngularVelocity: return Unit.RadiansPerSecond;
                case UnitKind.AngularAcceleration: return Unit.RadiansPerSec2;
                case UnitKind.AngularJerk: return Unit.RadiansPerSec3;
                case UnitKind.Temperature: return Unit.Celsius;
                case UnitKind.Pressure: return Unit.Millibar;
                case UnitKind.Time: return Unit.Seconds;
                case UnitKind.Frequency: return Unit.Hertz;
                case UnitKind.Counts: return Unit.Counts;
                case UnitKind.Percent: return Unit.Percent;
                case UnitKind.Area: return Unit.SquareMilliMeters;
                case UnitKind.Volume: return Unit.CubicMilliMeters;
                default: return Unit.NoUnits;
            }
        }

        public UnitFamily Clone() { return (UnitFamily)MemberwiseClone(); }

        public bool IsValid(Unit u)
        {
            if (u == BaseUnit) return true;
            if (!UnitTable.Known(u)) return false;
            Dim d = UnitTable.DimOf(u);
            if (d == Dimension) return true;
            return PhysicalUnit != Unit.NotSet && d == UnitTable.DimOf(PhysicalUnit);
        }

        public Unit[] ValidUnits()
        {
            var list = new List<Unit> { BaseUnit };
            list.AddRange(UnitTable.UnitsOf(Dimension).Where(u => u != BaseUnit));
            if (PhysicalUnit != Unit.NotSet) list.AddRange(UnitTable.UnitsOf(UnitTable.DimOf(PhysicalUnit)));
            return list.Distinct().ToArray();
        }

        public double ToBase(double v, Unit u)
        {
            if (u == BaseUnit) return v;
            if (UnitTable.DimOf(u) == Dimension) return UnitTable.FromSi(UnitTable.ToSi(v, u), BaseUnit);
            // a physical unit of a motor manager: into the physical unit, then times counts per unit
            double physical = UnitTable.FromSi(UnitTable.ToSi(v, u), PhysicalUnit);
            return physical * ScaleFactor;
        }

        public double FromBase(double v, Unit u)
        {
            if (u == BaseUnit) return v;
            if (UnitTable.DimOf(u) == Dimension) return UnitTable.FromSi(UnitTable.ToSi(v, BaseUnit), u);
            double physical = v / ScaleFactor;
            return UnitTable.FromSi(UnitTable.ToSi(physical, PhysicalUnit), u);
        }
    }
}

namespace Ellalin.Metrology.Analysis.Core.StandIn
{
    using Ellalin.Metrology.Analysis.Core;

    /// <summary>Unit managers and numbers of the stand-in core.</summary>
    public static unsafe class UnitCore
    {
        public static UnitManager* NewManager(UnitFamily family) { return Native.New<UnitManager>(family); }

        public static UnitFamily FamilyOf(void* manager)
        {
            if (manager == null) throw new NullReferenceException("unit manager is null");
            return Native.State<UnitFamily>(manager);
        }

        public static UnitFamily NoUnits() { return UnitFamily.Create(UnitKind.NoUnits, Unit.NoUnits, 1.0); }

        public static UnitNumber* NewNumber(double value, UnitFamily family)
        {
            UnitNumber* n = (UnitNumber*)Native.Alloc(sizeof(UnitNumber));
            n->Value = value;
            n->Manager = NewManager(family);
            return n;
        }

        /// <summary>Converts a value held in the base unit of from into the base unit of to.</summary>
        public static double Rebase(double value, UnitFamily from, UnitFamily to)
        {
            if (from.BaseUnit == to.BaseUnit) return value;
            if (to.IsValid(from.BaseUnit)) return to.ToBase(value, from.BaseUnit);
            throw new InvalidOperationException("The units " + from.BaseUnit + " and " + to.BaseUnit + " do not convert into each other.");
        }

        /// <summary>Runs an operation of a number; a failure becomes the number's error status.</summary>
        public static void Guard(UnitNumber* n, Action action)
        {
            Native.Clear(Native.StatusOf(n));
            try { action(); }
            catch (Exception e) { Native.SetError(n, 22, e.Message); }
        }
    }
}

namespace Ellalin.Metrology.Analysis.Interop
{
    using Ellalin.Metrology.Analysis.Core.StandIn;
    using Core = Ellalin.Metrology.Analysis.Core;

    internal static unsafe partial class NativeMethods
    {
        // Unit managers (records) of the converters.
        internal static Core.ManagerRecord* ManagerRecord_new(UnitKind kind, Unit unit, double scale) { return (Core.ManagerRecord*)UnitCore.NewManager(UnitFamily.Create(kind, unit, scale)); }
        internal static void UnitManager_delete(Core.UnitManager* m) { Native.Free(m); }
        internal static int UnitManager_GetBaseUnit(Core.UnitManager* m) { return (int)UnitCore.FamilyOf(m).BaseUnit; }
        internal static Unit[] UnitManager_GetValidUnits(Core.UnitManager* m) { return UnitCore.FamilyOf(m).ValidUnits(); }
        internal static bool UnitManager_IsUnitValid(Core.UnitManager* m, int unit) { return UnitCore.FamilyOf(m).IsValid((Unit)unit); }
        internal static double UnitManager_ToBase(Core.UnitManager* m, double value, int unit) { return UnitCore.FamilyOf(m).ToBase(value, (Unit)unit); }
        internal static double UnitManager_FromBase(Core.UnitManager* m, double value, int unit) { return UnitCore.FamilyOf(m).FromBase(value, (Unit)unit); }
        /// <summary>Copies the units of source into target.</summary>
        internal static void UnitManager_reset_value(Core.UnitManager* target, Core.UnitManager* source)
        {
            if (target != source) Native.SetState(target, UnitCore.FamilyOf(source).Clone());
        }
        /// <summary>The manager a converter record holds (the record itself).</summary>
        internal static Core.UnitManager* UnitConverter_get_manager(Core.UnitManager* m) { return m; }
        /// <summary>A new record with the units of a manager.</summary>
        internal static Core.ManagerRecord* GetUnitManager(Core.UnitManager* m) { return (Core.ManagerRecord*)UnitCore.NewManager(UnitCore.FamilyOf(m).Clone()); }

        // Converter objects: the converter is its record.
        static UnitFamily Motor(void* conv) { return UnitCore.FamilyOf(conv); }
        internal static Core.UnitConverters.MotorPositionConverter* IntfConvMotorPositionCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.MotorPositionConverter*)module; }
        internal static Core.UnitConverters.MotorVelocityConverter* IntfConvMotorVelocityCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.MotorVelocityConverter*)module; }
        internal static Core.UnitConverters.MotorAccelerationConverter* IntfConvMotorAccelerationCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.MotorAccelerationConverter*)module; }
        internal static Core.UnitConverters.MotorJerkConverter* IntfConvMotorJerkCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.MotorJerkConverter*)module; }
        internal static Core.UnitConverters.TemperatureConverter* IntfConvTemperatureCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.TemperatureConverter*)module; }
        internal static Core.UnitConverters.PressureConverter* IntfConvPressureCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.PressureConverter*)module; }
        internal static Core.UnitConverters.VelocityConverter* IntfConvVelocityCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.VelocityConverter*)module; }
        internal static Core.UnitConverters.AccelerationConverter* IntfConvAccelerationCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.AccelerationConverter*)module; }
        internal static Core.UnitConverters.JerkConverter* IntfConvJerkCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.JerkConverter*)module; }
        internal static Core.UnitConverters.NoUnitsConverter* IntfConvNoUnitsCreate(VerticalScanningLogic logic, Core.ManagerRecord* module) { return (Core.UnitConverters.NoUnitsConverter*)module; }
        internal static double IntfConvMotorPositionGetScaleFactor(Core.UnitConverters.MotorPositionConverter* c) { return Motor(c).ScaleFactor; }
        internal static void IntfConvMotorPositionSetScaleFactor(Core.UnitConverters.MotorPositionConverter* c, double v) { Motor(c).ScaleFactor = v; }
        internal static double IntfConvMotorVelocityGetScaleFactor(Core.UnitConverters.MotorVelocityConverter* c) { return Motor(c).ScaleFactor; }
        internal static void IntfConvMotorVelocitySetScaleFactor(Core.UnitConverters.MotorVelocityConverter* c, double v) { Motor(c).ScaleFactor = v; }
        internal static double IntfConvMotorAccelerationGetScaleFactor(Core.UnitConverters.MotorAccelerationConverter* c) { return Motor(c).ScaleFactor; }
        internal static void IntfConvMotorAccelerationSetScaleFactor(Core.UnitConverters.MotorAccelerationConverter* c, double v) { Motor(c).ScaleFactor = v; }
        internal static double IntfConvMotorJerkGetScaleFactor(Core.UnitConverters.MotorJerkConverter* c) { return Motor(c).ScaleFactor; }
        internal static void IntfConvMotorJerkSetScaleFactor(Core.UnitConverters.MotorJerkConverter* c, double v) { Motor(c).ScaleFactor = v; }

        // Unit numbers: a value in the base unit of the number's own manager.
        internal static Core.UnitNumber* UnitNumber_new() { return UnitCore.NewNumber(0.0, UnitCore.NoUnits()); }
        internal static Core.UnitNumber* UnitNumber_new_from_d(double v) { return UnitCore.NewNumber(v, UnitCore.NoUnits()); }
        internal static Core.UnitNumber* UnitNumber_new_from_um(Core.UnitManager* m) { return UnitCore.NewNumber(0.0, UnitCore.FamilyOf(m).Clone()); }
        internal static Core.UnitNumber* UnitNumber_new_from_d_um(double v, Core.UnitManager* m) { return UnitCore.NewNumber(v, UnitCore.FamilyOf(m).Clone()); }
        internal static Core.UnitNumber* UnitNumber_new_from_U(Core.UnitNumber* u) { return UnitCore.NewNumber(u->Value, UnitCore.FamilyOf(u->Manager).Clone()); }
        internal static void UnitNumber_del_U(Core.UnitNumber* n)
        {
            Native.Free(n->Manager);
            Native.Free(n);
        }
        internal static Core.UnitManager* UnitNumber_get_unitmgr(Core.UnitNumber* n) { return n->Manager; }
        internal static double UnitNumber_GetValue(Core.UnitNumber* n) { return n->Value; }
        internal static void UnitNumber_SetValue_d(Core.UnitNumber* n, double v) { n->Value = v; }
        internal static void UnitNumber_SetValue_u(Core.UnitNumber* n, Core.UnitNumber* source)
        {
            UnitCore.Guard(n, () => n->Value = UnitCore.Rebase(source->Value, UnitCore.FamilyOf(source->Manager), UnitCore.FamilyOf(n->Manager)));
        }
        internal static void UnitNumber_Reset_U_um(Core.UnitNumber* n, Core.UnitManager* m)
        {
            Native.SetState(n->Manager, UnitCore.FamilyOf(m).Clone());
        }
        internal static void UnitNumber_Reset_U_U(Core.UnitNumber* n, Core.UnitNumber* source)
        {
            Native.SetState(n->Manager, UnitCore.FamilyOf(source->Manager).Clone());
            n->Value = source->Value;
        }
        /// <summary>Takes the units of m, converting the value into its base unit where the units allow.</summary>
        internal static void UnitNumber_SetConverter(Core.UnitNumber* n, Core.UnitManager* m)
        {
            UnitFamily old = UnitCore.FamilyOf(n->Manager), now = UnitCore.FamilyOf(m).Clone();
            if (now.IsValid(old.BaseUnit)) n->Value = now.ToBase(n->Value, old.BaseUnit);
            Native.SetState(n->Manager, now);
        }
        internal static void UnitNumber_Add(Core.UnitNumber* a, Core.UnitNumber* b, Core.UnitNumber* result)
        {
            UnitCore.Guard(a, () =>
            {
                UnitFamily fa = UnitCore.FamilyOf(a->Manager);
                double sum = a->Value + UnitCore.Rebase(b->Value, UnitCore.FamilyOf(b->Manager), fa);
                Native.SetState(result->Manager, fa.Clone());
                result->Value = sum;
            });
        }
        internal static void UnitNumber_Subtract(Core.UnitNumber* a, Core.UnitNumber* b, Core.UnitNumber* result)
        {
            UnitCore.Guard(a, () =>
            {
                UnitFamily fa = UnitCore.FamilyOf(a->Manager);
                double difference = a->Value - UnitCore.Rebase(b->Value, UnitCore.FamilyOf(b->Manager), fa);
                Native.SetState(result->Manager, fa.Clone());
                result->Value = difference;
            });
        }
        internal static void UnitNumber_Multiply(Core.UnitNumber* a, double factor, Core.UnitNumber* result)
        {
            Native.SetState(result->Manager, UnitCore.FamilyOf(a->Manager).Clone());
            result->Value = a->Value * factor;
        }
        internal static void UnitNumber_Divide(Core.UnitNumber* a, double divisor, Core.UnitNumber* result)
        {
            UnitCore.Guard(a, () =>
            {
                if (divisor == 0.0) throw new DivideByZeroException("Division of a unit number by zero.");
                Native.SetState(result->Manager, UnitCore.FamilyOf(a->Manager).Clone());
                result->Value = a->Value / divisor;
            });
        }
        internal static void UnitNumber_TimesEquals(Core.UnitNumber* n, double factor) { n->Value *= factor; }
        internal static void UnitNumber_DivideEquals(Core.UnitNumber* n, double divisor)
        {
            UnitCore.Guard(n, () =>
            {
                if (divisor == 0.0) throw new DivideByZeroException("Division of a unit number by zero.");
                n->Value /= divisor;
            });
        }
        /// <summary>Adds a value given in the base unit of m.</summary>
        internal static void UnitNumber_PlusEquals(Core.UnitNumber* n, double value, Core.UnitManager* m)
        {
            UnitCore.Guard(n, () => n->Value += UnitCore.Rebase(value, UnitCore.FamilyOf(m), UnitCore.FamilyOf(n->Manager)));
        }
        internal static void UnitNumber_PlusEquals(Core.UnitNumber* n, Core.UnitNumber* other)
        {
            UnitCore.Guard(n, () => n->Value += UnitCore.Rebase(other->Value, UnitCore.FamilyOf(other->Manager), UnitCore.FamilyOf(n->Manager)));
        }
        internal static void UnitNumber_MinusEquals(Core.UnitNumber* n, double value, Core.UnitManager* m)
        {
            UnitCore.Guard(n, () => n->Value -= UnitCore.Rebase(value, UnitCore.FamilyOf(m), UnitCore.FamilyOf(n->Manager)));
        }
        internal static void UnitNumber_MinusEquals(Core.UnitNumber* n, Core.UnitNumber* other)
        {
            UnitCore.Guard(n, () => n->Value -= UnitCore.Rebase(other->Value, UnitCore.FamilyOf(other->Manager), UnitCore.FamilyOf(n->Manager)));
        }
        /// <summary>The error status of a number.</summary>
        internal static Core.Status* CoreException_get_EXCEPTION_OBJECT(Core.UnitNumber* n) { return Native.StatusOf(n); }
        internal static bool Exception_IsError(Core.Status* status) { return status != null && status->Code != 0; }
        internal static Exception CoreException_ThrowException(Core.Status* status)
        {
            var e = new CoreException(status);
            Native.Clear(status);
            return e;
        }
    }
}
