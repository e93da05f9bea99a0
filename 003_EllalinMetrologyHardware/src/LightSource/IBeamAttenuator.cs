/*
 * Reports only whether the beam is currently blocked.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.LightSource
{
    public interface IBeamAttenuator 
    {     
        bool IsBeamBlocked { get; }        
    }
}
