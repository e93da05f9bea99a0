/*
 * A UPS device that reports whether it is connected and which PowerSource it currently draws from.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ups
{
    public interface IUpsDevice : IHardwareDevice
    {
        bool IsConnected { get; }
        PowerSource GetCurrentPowerSource();
    }
}
