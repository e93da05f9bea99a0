/*
 * Internal ICameraAoi implementation whose body declares no members.
 */
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    internal class CameraAoiController : ICameraAoi
    {
    }
}
