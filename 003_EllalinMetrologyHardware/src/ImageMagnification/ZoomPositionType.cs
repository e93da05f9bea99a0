/*
 * Marks a position as Zoom or Prl, numbered from zero.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public enum ZoomPositionType
    {
        Zoom,
        Prl
    }
}
