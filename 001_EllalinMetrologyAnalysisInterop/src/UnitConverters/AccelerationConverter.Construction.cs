/*
 * The construction half of AccelerationConverter: the public constructors create and own the native unit record.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class AccelerationConverter
    {
        /// <summary>A converter of acceleration units held in MilliMetersPerSec2.</summary>
        public AccelerationConverter()
            : this(VerticalScanningLogic.None, NativeMethods.ManagerRecord_new(UnitKind.Acceleration, Unit.MilliMetersPerSec2, 1.0))
        {
            OwnRecord();
        }
    }
}
