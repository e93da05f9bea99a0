/*
 * Motion contract (Ellalin.Metrology.Motion.Interfaces): a controller with its axes, pendent and
 * multi-axis motion, the multi-axis motion itself, the linear transform of virtual axis groups,
 * and the pendent and joystick objects, with the members their callers use.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Motion.Interfaces
{
    /// <summary>
    /// A motion controller holding the axes, the pendent and the stage motion.
    /// </summary>
    public interface IController : IDisposable
    {
        AxisCollection Axes { get; }
        IPendent Pendent { get; set; }
        bool IsInitialized { get; }
        string ConfigName { get; }
        void SetConfiguration(string name, short majorVersion, short minorVersion);
        void Initialize();
        void Halt();
        IMotion GetMotion();
        IMotion GetMotion(string name);
        event EventHandler<FaultEventArgs> Fault;
        event EventHandler<FaultEventArgs> FaultCleared;
    }

    /// <summary>
    /// Several axes moved together, each mapped to a stage coordinate by its AxisType.
    /// </summary>
    public interface IMotion : ICloneable, IDisposable
    {
        DoubleCollection ActualPositions { get; }
        IAsyncResult Move(params double[] positions);
        IAsyncResult Move(AsyncCallback callback, params double[] positions);
        IAsyncResult Move(StagePosition position);
        IAsyncResult Move(StagePosition position, AsyncCallback callback);
        StagePosition GetActualStagePosition();
        new IMotion Clone();
        event EventHandler<MovedEventArgs> Moved;
    }

    /// <summary>
    /// Maps positions and velocities between virtual and base axes.
    /// </summary>
    public interface ITransform : IDisposable
    {
        double[] VirtualPositionToBase(double[] virtualPosition);
        double[] BasePositionToVirtual(double[] basePosition);
        double[] VirtualVelocityToBase(double[] virtualPosition, double[] virtualVelocity);
        double[] BaseVelocityToVirtual(double[] basePosition, double[] baseVelocity);
    }

    /// <summary>
    /// A hand-held pendent whose axes jog motion axes and whose buttons raise events.
    /// </summary>
    public interface IPendent : IDisposable
    {
        PendentAxisCollection Axes { get; }
        PendentButtonCollection Buttons { get; }
        bool IsEnabled { get; set; }
        bool IsInitialized { get; }
        void Initialize();
        event EventHandler<ValueChangedEventArgs<bool>> EnableChanged;
    }

    /// <summary>
    /// A pendent axis bound to one motion axis.
    /// </summary>
    public interface IPendentAxis : IDisposable
    {
        string Label { get; }
        IAxis MotionAxis { get; }
        bool IsEnabled { get; set; }
    }

    /// <summary>
    /// A pendent button made of one or more joystick buttons.
    /// </summary>
    public interface IPendentButton : IDisposable
    {
        string Label { get; }
        bool IsEnabled { get; set; }
        bool Pressed { get; }
        ReadOnlyCollection<IJoystickButton> JoystickButtons { get; }
        event EventHandler<PendentButtonEventArgs> StateChanged;
    }

    /// <summary>
    /// A joystick device with its buttons.
    /// </summary>
    public interface IJoystick
    {
        string Label { get; }
        bool IsEnabled { get; set; }
        JoystickButtonCollection Buttons { get; }
        void Initialize();
    }

    /// <summary>
    /// An axis or button belonging to a joystick.
    /// </summary>
    public interface IJoystickObject
    {
        object Key { get; }
        string Label { get; }
        bool IsEnabled { get; set; }
        void Initialize();
    }

    /// <summary>
    /// One deflection axis of a joystick.
    /// </summary>
    public interface IJoystickAxis : IJoystickObject
    {
    }

    /// <summary>
    /// One button of a joystick.
    /// </summary>
    public interface IJoystickButton : IJoystickObject
    {
        bool Pressed { get; }
        event EventHandler<JoystickButtonEventArgs> StateChanged;
    }
}
