/*
 * Motion contract (Ellalin.Metrology.Motion.Interfaces): the event data raised by axes,
 * motions, pendents and joysticks; each carries the values its constructor was given.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Motion.Interfaces
{
    /// <summary>
    /// The end of a move or home: final position(s) and unit(s), and whether it was aborted or failed.
    /// </summary>
    public class MovedEventArgs : EventArgs
    {
        private readonly double[] positions;
        private readonly Unit[] units;
        private readonly bool moveAborted;
        private readonly bool hasError;

        public MovedEventArgs(double position, Unit unit)
            : this(position, unit, false, false)
        {
        }

        public MovedEventArgs(double position, Unit unit, bool moveAborted, bool hasError)
            : this(new double[] { position }, new Unit[] { unit }, moveAborted, hasError)
        {
        }

        public MovedEventArgs(double[] positions, Unit[] units)
            : this(positions, units, false, false)
        {
        }

        public MovedEventArgs(double[] positions, Unit[] units, bool moveAborted, bool hasError)
        {
            this.positions = positions ?? new double[0];
            this.units = units ?? new Unit[0];
            this.moveAborted = moveAborted;
            this.hasError = hasError;
        }

        /// <summary>The (first) position reached; NaN when none.</summary>
        public double Position { get { return this.positions.Length > 0 ? this.positions[0] : double.NaN; } }

        /// <summary>The unit of Position.</summary>
        public Unit Unit { get { return this.units.Length > 0 ? this.units[0] : Unit.NoUnits; } }

        public double[] Positions { get { return (double[])this.positions.Clone(); } }

        public Unit[] Units { get { return (Unit[])this.units.Clone(); } }

        public bool MoveAborted { get { return this.moveAborted; } }

        public bool HasError { get { return this.hasError; } }
    }

    /// <summary>
    /// Raised before a move; a handler may cancel it and attach the reason.
    /// </summary>
    public class MovingToPositionEventArgs : EventArgs
    {
        private readonly double[] positions;
        private readonly Unit[] units;
        private readonly double distance;

        public MovingToPositionEventArgs(double position, double distance, Unit unit)
        {
            this.positions = new double[] { position };
            this.units = new Unit[] { unit };
            this.distance = distance;
        }

        public MovingToPositionEventArgs(double[] positions, Unit[] units)
        {
            this.positions = positions ?? new double[0];
            this.units = units ?? new Unit[0];
            this.distance = double.NaN;
        }

        public double Position { get { return this.positions.Length > 0 ? this.positions[0] : double.NaN; } }

        public double[] Positions { get { return (double[])this.positions.Clone(); } }

        public Unit Unit { get { return this.units.Length > 0 ? this.units[0] : Unit.NoUnits; } }

        public Unit[] Units { get { return (Unit[])this.units.Clone(); } }

        public double Distance { get { return this.distance; } }

        public bool Cancel { get; set; }

        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Raised before homing; a handler may cancel it and attach the reason.
    /// </summary>
    public class MovingToHomeEventArgs : EventArgs
    {
        public bool Cancel { get; set; }

        public Exception Exception { get; set; }
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(double position, Unit unit)
        {
            this.Position = position;
            this.Unit = unit;
        }

        public double Position { get; set; }

        public Unit Unit { get; private set; }
    }

    public class PositionErrorChangedEventArgs : EventArgs
    {
        public PositionErrorChangedEventArgs(double positionError, Unit unit)
        {
            this.PositionError = positionError;
            this.Unit = unit;
        }

        public double PositionError { get; set; }

        public Unit Unit { get; private set; }
    }

    public class VelocityChangedEventArgs : EventArgs
    {
        public VelocityChangedEventArgs(double velocity)
        {
            this.Velocity = velocity;
        }

        public double Velocity { get; set; }
    }

    /// <summary>
    /// A new drive status word; a handler of the axis may record whether it shows operation enabled.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(ushort statusWord)
        {
            this.StatusWord = statusWord;
        }

        public ushort StatusWord { get; private set; }

        public bool OperationEnabled { get; private set; }

        public void SetOperationEnabled(bool operationEnabled)
        {
            this.OperationEnabled = operationEnabled;
        }
    }

    public class FaultEventArgs : EventArgs
    {
        public FaultEventArgs(Fault fault)
        {
            this.Fault = fault;
        }

        public Fault Fault { get; private set; }
    }

    /// <summary>
    /// Asks the listener whether to go on initializing despite a problem of the given category.
    /// </summary>
    public class InitializeConfirmationEventArgs : EventArgs
    {
        public InitializeConfirmationEventArgs(InitializeErrorCategory category)
        {
            this.Category = category;
            this.Response = InitializeErrorResponse.Ignore;
        }

        public InitializeErrorCategory Category { get; private set; }

        public InitializeErrorResponse Response { get; set; }
    }

    public class PendentButtonEventArgs : EventArgs
    {
        public PendentButtonEventArgs(bool pressed)
        {
            this.Pressed = pressed;
        }

        public bool Pressed { get; private set; }
    }

    public class JoystickButtonEventArgs : EventArgs
    {
        public JoystickButtonEventArgs(bool pressed)
        {
            this.Pressed = pressed;
        }

        public bool Pressed { get; private set; }
    }

    public class JoystickAxisEventArgs : EventArgs
    {
    }
}
