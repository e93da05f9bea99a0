/*
 * The construction half of JerkConverter: the public constructors create and own the native unit record.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    public unsafe partial class JerkConverter
    {
        /// <summary>A converter of jerk units held in MilliMetersPerSec3.</summary>
        public JerkConverter()
            : this(VerticalScanningLogic.None, NativeMethods.ManagerRecord_new(UnitKind.Jerk, Unit.MilliMetersPerSec3, 1.0))
        {
            OwnRecord();
        }
    }
}
