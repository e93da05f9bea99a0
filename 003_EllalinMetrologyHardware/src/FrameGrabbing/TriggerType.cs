/*
 * Tells software triggering from hardware triggering, with values starting at one.
 */
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public enum TriggerType
    {
        Software = 1,
        Hardware = 2
    }
}
