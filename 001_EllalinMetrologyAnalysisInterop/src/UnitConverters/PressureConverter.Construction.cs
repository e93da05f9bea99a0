/*
 * The construction half of PressureConverter: the public constructors create and own the native unit record.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class PressureConverter
    {
        /// <summary>A converter of pressure units held in Millibar.</summary>
        public PressureConverter()
            : this(VerticalScanningLogic.None, NativeMethods.ManagerRecord_new(UnitKind.Pressure, Unit.Millibar, 1.0))
        {
            OwnRecord();
        }
    }
}
