/*
 * Declares a pair of calls that switch triggering off and on.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public interface ITriggerController
    {
        void DisableTrigger();
        void EnableTrigger();
    }
}
