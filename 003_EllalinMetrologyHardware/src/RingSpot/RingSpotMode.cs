/*
 * Lists Ring and Spot, with None as the zero default.
 */
namespace Ellalin.Metrology.Hardware.RingSpot
{
    public enum RingSpotMode
    {
        None = 0,
        Ring,
        Spot
    }
}
