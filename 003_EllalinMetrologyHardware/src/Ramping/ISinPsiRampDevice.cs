/*
 * A ramp device that takes a SinPsi ramp specification through SetPmiRamp.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface ISinPsiRampDevice : IRampDevice, IHardwareDevice
    {
        void SetPmiRamp(SinPsiRampSpecification rampSpecification);
    }
}
