/*
 * The construction half of TemperatureConverter: the public constructors create and own the native unit record.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class TemperatureConverter
    {
        /// <summary>A converter of temperature units held in Celsius.</summary>
        public TemperatureConverter()
            : this(VerticalScanningLogic.None, NativeMethods.ManagerRecord_new(UnitKind.Temperature, Unit.Celsius, 1.0))
        {
            OwnRecord();
        }
    }
}
