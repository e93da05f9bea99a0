/*
 * The construction half of LinearConverter: the public constructors create and own the native unit record.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class LinearConverter
    {
        /// <summary>A converter of linear units held in MilliMeters.</summary>
        public LinearConverter()
            : this(Unit.MilliMeters)
        {
        }

        /// <summary>A converter of linear units whose values are held in baseUnit.</summary>
        public LinearConverter(Unit baseUnit)
            : base(NativeMethods.ManagerRecord_new(UnitKind.Linear, baseUnit, 1.0), true)
        {
            if (!IsUnitValid(baseUnit)) throw new InvalidUnitException(baseUnit, ValidUnits, "Unit " + baseUnit + " is not a linear unit.");
        }
    }
}
