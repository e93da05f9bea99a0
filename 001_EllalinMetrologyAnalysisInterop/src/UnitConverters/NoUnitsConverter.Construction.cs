/*
 * The construction half of NoUnitsConverter: the public constructors create and own the native unit record.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class NoUnitsConverter
    {
        /// <summary>A converter of nounits units held in NoUnits.</summary>
        public NoUnitsConverter()
            : this(VerticalScanningLogic.None, NativeMethods.ManagerRecord_new(UnitKind.NoUnits, Unit.NoUnits, 1.0))
        {
            OwnRecord();
        }
    }
}
