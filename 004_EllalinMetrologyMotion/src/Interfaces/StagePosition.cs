/*
 * Motion contract (Ellalin.Metrology.Motion.Interfaces): a stage position in six coordinates.
 * Each coordinate is a number with its own unit; a new position holds no value (NaN) in every
 * coordinate, linear ones in millimeters and angular ones in radians.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;

namespace Ellalin.Metrology.Motion.Interfaces
{
    [Serializable]
    public class StagePosition
    {
        private readonly UnitNumberWithEvents x;
        private readonly UnitNumberWithEvents y;
        private readonly UnitNumberWithEvents z;
        private readonly UnitNumberWithEvents rx;
        private readonly UnitNumberWithEvents ry;
        private readonly UnitNumberWithEvents rz;

        public StagePosition()
        {
            this.x = new UnitNumberWithEvents(new LinearConverter(Unit.MilliMeters), UnitNumberWithEvents.EmptyValue);
            this.y = new UnitNumberWithEvents(new LinearConverter(Unit.MilliMeters), UnitNumberWithEvents.EmptyValue);
            this.z = new UnitNumberWithEvents(new LinearConverter(Unit.MilliMeters), UnitNumberWithEvents.EmptyValue);
            this.rx = new UnitNumberWithEvents(new AngleConverter(Unit.Radians), UnitNumberWithEvents.EmptyValue);
            this.ry = new UnitNumberWithEvents(new AngleConverter(Unit.Radians), UnitNumberWithEvents.EmptyValue);
            this.rz = new UnitNumberWithEvents(new AngleConverter(Unit.Radians), UnitNumberWithEvents.EmptyValue);
        }

        public UnitNumberWithEvents X { get { return this.x; } }

        public UnitNumberWithEvents Y { get { return this.y; } }

        public UnitNumberWithEvents Z { get { return this.z; } }

        public UnitNumberWithEvents RX { get { return this.rx; } }

        public UnitNumberWithEvents RY { get { return this.ry; } }

        public UnitNumberWithEvents RZ { get { return this.rz; } }
    }
}
