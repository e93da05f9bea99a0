/*
 * The construction half of AngleConverter: the public constructors create and own the native unit record.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class AngleConverter
    {
        /// <summary>A converter of angle units held in Radians.</summary>
        public AngleConverter()
            : this(Unit.Radians)
        {
        }

        /// <summary>A converter of angle units whose values are held in baseUnit.</summary>
        public AngleConverter(Unit baseUnit)
            : base(NativeMethods.ManagerRecord_new(UnitKind.Angle, baseUnit, 1.0), true)
        {
            if (!IsUnitValid(baseUnit)) throw new InvalidUnitException(baseUnit, ValidUnits, "Unit " + baseUnit + " is not a angle unit.");
        }
    }
}
