/*
 * Lists the shapes a live display window can draw, with fixed numeric codes.
 */
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public enum LiveDisplayWindowShape
    {
        Point = 1,
        Line = 2,
        Rectangle = 4,
        Circle = 5,
        Crosshair = 100,
        /// <summary>
        /// Arrow has no explicit value, so it follows Crosshair as 101.
        /// </summary>
        Arrow
    }
}
