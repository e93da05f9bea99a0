/*
 * A ramp device that also exposes a settable ramp gain.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IPmiRampDevice : IRampDevice, IHardwareDevice
    {
        double RampGain { get; set; }
    }
}
