/*
 * Declares a device that switches between ring and spot modes, with a lock that callers can set
 * and query. The mode changes through a blocking SetRingSpotMode or a BeginSetRingSpotMode and
 * EndSetRingSpotMode pair. RingSpotModeChanged reports each change.
 */
using System;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.RingSpot
{
    public interface IRingSpot : IHardwareDevice
    {
        void LockRingSpot();
        void UnlockRingSpot();
        bool IsRingSpotLocked { get; }
        RingSpotMode RingSpotMode { get; }
        void SetRingSpotMode(RingSpotMode mode);
        IAsyncResult BeginSetRingSpotMode(RingSpotMode mode, AsyncCallback callback, object asyncState);
        void EndSetRingSpotMode(IAsyncResult asyncResult);
        event EventHandler<RingSpotModeChangedEventArgs> RingSpotModeChanged;

    }
}
