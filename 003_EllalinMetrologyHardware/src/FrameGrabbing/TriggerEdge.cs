/*
 * Lists trigger conditions, two edges and two levels, numbered from zero.
 */
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public enum TriggerEdge
    {
        Falling = 0,
        Rising,
        High,
        Low
    }
}
