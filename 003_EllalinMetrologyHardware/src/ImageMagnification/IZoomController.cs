/*
 * Declares control of a zoom turret as a hardware device, with a lock that callers can set and
 * query. It exposes zoom position lists, the selected and current positions, and magnification
 * figures. Positions change through Home, a blocking Move, or a BeginMove and EndMove pair. Events
 * announce position changes and homing.
 */
using System;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public interface IZoomController : IHardwareDevice
    {
        void LockZoom();
        void UnlockZoom();
        bool IsZoomLocked { get; }
        ZoomPositionCollection MasterZoomList { get; }
        ReadOnlyZoomPositionCollection ZoomPositions { get; }
        ZoomPosition SelectedZoomPosition { get; }
        ZoomPosition CurrentZoomPosition { get; }
        ITurretConfiguration Configuration { get; }
        double NominalMagnification { get; }
        double SystemMagnification { get; }
        void Home();
        void Move(ZoomPosition position);
        IAsyncResult BeginMove(ZoomPosition position, AsyncCallback callback, object asyncState);
        void EndMove(IAsyncResult asyncResult);
        event EventHandler<ZoomPositionChangedEventArgs> ZoomPositionChanged;
        event EventHandler ZoomPositionChanging;
        event EventHandler ZoomAtPositionChanging;
        event EventHandler ZoomAtPositionChanged;
        event EventHandler Homing;
        event EventHandler Homed;
    }    
}
