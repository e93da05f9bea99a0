using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
    /// <summary>
    /// Declares a radius scale that reads Z positions through its position instrument. It stores
    /// two reference positions, cat's eye and confocal, and each can be set from a value in a given
    /// unit or from the current position. Goto methods move to either reference or to a custom
    /// absolute or relative position, and HomeZAxis homes the axis. Events announce position,
    /// homing and motion-enable changes.
    /// </summary>
    public interface IRadiusScale
    {
        event EventHandler<PositionChangedEventArgs> RadiusScalePositionChanged;
        event EventHandler<PositionChangedEventArgs> CatsEyePositionChanged;
        event EventHandler<PositionChangedEventArgs> ConfocalPositionChanged;
        event EventHandler<BooleanValueChangedEventArgs> IsHomedChanged;
        event EventHandler<BooleanValueChangedEventArgs> MotionEnabledChanged;

        IRadiusScalePositionInstrument PositionInstrument { get; }
        bool Homed { get; }
        bool HasMotionSystem { get; }

        double GetCatsEyePosition(Unit unit);
        bool SetCurrentPositionAsCatsEyePosition();
        void SetCatsEyePosition(double position, Unit unit);

        double GetConfocalPosition(Unit unit);
        bool SetCurrentPositionAsConfocalPosition();
        void SetConfocalPosition(double position, Unit unit);

        bool GotoCatsEye();
        bool GotoConfocal();
        bool GotoCustomPosition(double position, Unit unit, bool relative);

        bool HomeZAxis();
    }
}
