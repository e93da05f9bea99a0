namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    /// <summary>
    /// The area of interest of a camera.
    /// </summary>
    public interface ICameraAoi
    {
    }
}
