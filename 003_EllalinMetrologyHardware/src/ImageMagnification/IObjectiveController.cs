/*
 * Declares control of an objective turret as a hardware device. It exposes the master objective
 * list, the positions and which objective sits at each, the selected and current positions, and
 * optical figures such as NA and magnification. Moves run either blocking through Move or
 * asynchronously through BeginMove and EndMove. Events report position changes, objective
 * assignment changes and homing.
 */
using System;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public interface IObjectiveController : IHardwareDevice
    {
        ObjectiveCollection MasterObjectiveList { get; }
        ReadOnlyObjectivePositionCollection ObjectivePositions { get; }
        ObjectivePositionList ObjectivePositionList { get; }
        ObjectivePosition SelectedObjectivePosition { get; }
        ObjectivePosition CurrentObjectivePosition { get; }
        ITurretConfiguration Configuration { get; }
        double NA { get; }
        double Obliquity { get; }
        double NominalMagnification { get; }
        double SystemMagnification { get; }
        void SetObjectiveAtPosition(ObjectivePosition position, Objective objective);
        void Move(ObjectivePosition position);
        /// <summary>
        /// The IAsyncResult returned here is the value EndMove takes to complete the move.
        /// </summary>
        IAsyncResult BeginMove(ObjectivePosition position, AsyncCallback callback, object asyncState);
        void EndMove(IAsyncResult asyncResult);
        event EventHandler<ObjectivePositionEventArgs> ObjectivePositionChanged;
        event EventHandler ObjectivePositionChanging;
        event EventHandler<ObjectivePositionEventArgs> ObjectiveAtPositionChanging;
        event EventHandler<ObjectivePositionEventArgs> ObjectiveAtPositionChanged;
        event EventHandler Homing;
        event EventHandler Homed;
    }    
}
