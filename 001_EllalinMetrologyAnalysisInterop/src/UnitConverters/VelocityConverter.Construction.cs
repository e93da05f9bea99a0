/*
 * The construction half of VelocityConverter: the public constructors create and own the native unit record.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class VelocityConverter
    {
        /// <summary>A converter of velocity units held in MilliMetersPerSecond.</summary>
        public VelocityConverter()
            : this(VerticalScanningLogic.None, NativeMethods.ManagerRecord_new(UnitKind.Velocity, Unit.MilliMetersPerSecond, 1.0))
        {
            OwnRecord();
        }
    }
}
