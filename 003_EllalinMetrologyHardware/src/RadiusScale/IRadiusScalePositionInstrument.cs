/*
 * Declares the measuring instrument behind a radius scale. It reads the current Z position in a
 * requested unit, holds a settable index of air, and reports its status, operational state and a
 * recovery action text. Recover returns a bool, and events fire on status or operational changes.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
    public interface IRadiusScalePositionInstrument
    {
        event EventHandler<PositionInstrumentStatusChangedEventArgs> PositionInstrumentStatusChanged;
        event EventHandler<BooleanValueChangedEventArgs> OperationalStatusChanged;

        double GetCurrentZAxisPosition(Unit unit);
        double IndexOfAir { get; set; }
        Unit PositionUnit { get; }
        PositionInstrumentStatus Status { get; }
        bool IsOperational { get; }
        string RecoveryAction { get; }
        bool CanRecoverAutomatically { get; }
        bool Recover();
    }
}
