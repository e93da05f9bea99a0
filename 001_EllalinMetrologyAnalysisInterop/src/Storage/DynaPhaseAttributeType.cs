/*
 * Attribute groups for DynaPhase data: system, DynaPhase and two measurements.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public enum DynaPhaseAttributeType
    {
        System = 0,
        DynaPhase = 1,
        Measurement1 = 2,
        Measurement2 = 3,
    }
}
