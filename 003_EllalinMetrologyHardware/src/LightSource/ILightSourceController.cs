/*
 * Exposes a light source's hardware device and lets callers read or set whether the source is
 * enabled.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.LightSource
{
    public interface ILightSourceController
    {
        IHardwareDevice HardwareDevice { get; }

        bool IsEnabled { get; set; }
    }  
}
