/*
 * The motion contract of Ellalin.Metrology.Motion.Interfaces: the members shared by every motion
 * axis and by the coordinate systems stacked on one (AbstractAxis, CanAxis, AcsAxis, MockAxis,
 * VirtualAxis, AxisCoordinateSystem), as their callers in 003 and 004 use them.
 */
using System;
using System.Collections.ObjectModel;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Motion.Interfaces
{
    /// <summary>
    /// One movable degree of freedom, in its own position, velocity and acceleration units.
    /// </summary>
    public interface IAxisBase : IHardwareDevice, IDisposable
    {
        string Label { get; }

        Unit PositionUnit { get; }
        Unit VelocityUnit { get; }
        Unit AccelerationUnit { get; }
        MotorPositionConverter PositionConverter { get; }
        MotorVelocityConverter VelocityConverter { get; }
        MotorAccelerationConverter AccelerationConverter { get; }

        double ActualPosition { get; }
        double CommandedPosition { get; }
        double PositionError { get; }
        double PositionUpperLimit { get; set; }
        double PositionLowerLimit { get; set; }
        double Velocity { get; set; }
        double MaxVelocity { get; set; }
        double DefaultVelocity { get; }
        double Acceleration { get; set; }
        double MaxAcceleration { get; set; }
        double DefaultAcceleration { get; }

        bool IsHomed { get; }
        bool IsMoving { get; }
        bool InLimit { get; }
        bool IsLowLimit { get; }
        bool IsHighLimit { get; }
        bool OperationEnabled { get; set; }
        bool AllowAbsolutePositionBeforeHome { get; set; }
        bool SupportsErrorMapping { get; }
        bool ErrorMappingEnabled { get; set; }
        bool ErrorMappingActive { get; }
        bool SupportsExternalClosedLoop { get; }
        bool ExternalClosedLoopEnabled { get; set; }
        AxisMoveMode MoveMode { get; set; }
        HomingMethod HomingMethod { get; }
        ReadOnlyCollection<Fault> Faults { get; }

        double GetActualPositionInUnit(Unit unit);
        double GetCommandedPositionInUnit(Unit unit);
        double GetVelocityInUnit(Unit unit);
        double GetAccelerationInUnit(Unit unit);
        int GetPositionDecimalPrecision(Unit unit);
        int GetVelocityDecimalPrecision(Unit unit);
        int GetAccelerationDecimalPrecision(Unit unit);
        void SetVelocity(double value, Unit unit);
        void SetAcceleration(double value, Unit unit);

        void Move(double position);
        void Move(double position, Unit unit);
        IAsyncResult MoveAsync(double position);
        IAsyncResult MoveAsync(double position, Unit unit);
        IAsyncResult MoveAsync(double position, AsyncCallback callback);
        IAsyncResult MoveAsync(double position, Unit unit, AsyncCallback callback);
        void MoveAtVelocity(double velocity);
        void MoveToHome();
        IAsyncResult MoveToHomeAsync();
        IAsyncResult MoveToHomeAsync(AsyncCallback callback);
        void Halt();

        event EventHandler Moving;
        event EventHandler NotMoving;
        event EventHandler<MovedEventArgs> Moved;
        event EventHandler<MovingToPositionEventArgs> MovingToPosition;
        event EventHandler<MovingToHomeEventArgs> MovingToHome;
        event EventHandler<PositionChangedEventArgs> PositionChanged;
        event EventHandler<VelocityChangedEventArgs> VelocityChanged;
        event EventHandler<FaultEventArgs> Fault;
        event EventHandler<FaultEventArgs> FaultCleared;
        event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;
        event EventHandler<ValueChangedEventArgs<bool>> ErrorMappingEnabledChanged;
        event EventHandler<ValueChangedEventArgs<bool>> ErrorMappingActiveChanged;
    }

    /// <summary>
    /// A hardware (or simulated) axis with its coordinate systems and physical units.
    /// </summary>
    public interface IAxis : IAxisBase
    {
        AxisCoordinateSystemCollection CoordinateSystems { get; }
    }

    /// <summary>
    /// Re-expresses an axis (or another coordinate system) with its own units, zero, range and sign.
    /// </summary>
    public interface IAxisCoordinateSystem : IAxisBase
    {
        IAxis Axis { get; }
        IAxisCoordinateSystem BaseCoordinateSystem { get; }
        bool IsInverted { get; }
        void SetRange(double zeroPosition, bool invert);
        void SetRange(double zeroPosition, double minPosition, double maxPosition, bool invert);
    }

    /// <summary>
    /// A coordinate system that may stack on another one.
    /// </summary>
    public interface ILayeredAxisCoordinateSystem : IAxisCoordinateSystem
    {
    }
}
