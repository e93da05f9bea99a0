/*
 * Filters ramp store lookups by deciding, ramp by ramp, whether each one matches.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IRampStoreQuery
    {
        bool DoesQueryMatchRamp(IRamp ramp);
    }
}
