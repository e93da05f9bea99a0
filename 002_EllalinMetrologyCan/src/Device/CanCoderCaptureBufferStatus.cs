/*
 * Capture buffer state; Idle is 0, Armed is 1 and Triggered is 2.
 */
namespace Ellalin.Metrology.Can.Device
{
    public enum CanCoderCaptureBufferStatus
    {
        Idle = 0,
        Armed,
        Triggered,
    }
}
