/*
 * Selects Zernike term ordering: Standard as 0 or Fringe as 1.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public enum ZernikeOrder
    {
        Standard = 0,
        Fringe = 1,
    }
}
