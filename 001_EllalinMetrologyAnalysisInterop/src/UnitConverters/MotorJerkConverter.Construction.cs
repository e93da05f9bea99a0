/*
 * The construction half of MotorJerkConverter: motor counts are the base unit; a physical unit converts through ScaleFactor counts per unit.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class MotorJerkConverter
    {
        /// <summary>A converter between motor counts and unit with one count per unit.</summary>
        public MotorJerkConverter(Unit unit)
            : this(1.0, unit)
        {
        }

        /// <summary>A converter between motor counts (the base unit) and unit, with scaleFactor counts per unit.</summary>
        public MotorJerkConverter(double scaleFactor, Unit unit)
            : this(VerticalScanningLogic.None, NativeMethods.ManagerRecord_new(UnitKind.MotorJerk, unit, scaleFactor))
        {
            OwnRecord();
        }
    }
}
