/*
 * The unit half of UnitNumber: the value is held in the base unit of the number's manager; it can
 * be read and set in any unit the manager holds.
 */
using System;
using core = Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class UnitNumber
    {
        /// <summary>The unit the value is held in.</summary>
        public Unit BaseUnit
        {
            get { return UnitMngr.BaseUnit; }
        }

        /// <summary>The value in unit.</summary>
        public double GetValue(Unit unit)
        {
            return UnitMngr.ConvertFromBaseUnit(GetValue(), unit);
        }

        /// <summary>Sets the value given in unit.</summary>
        public void SetValue(double value, Unit unit)
        {
            SetValue(UnitMngr.ConvertToBaseUnit(value, unit));
        }

        public override string ToString()
        {
            return GetValue().ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + BaseUnit;
        }
    }
}
