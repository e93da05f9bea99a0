/*
 * Selects which of two measurements DynaPhase data refers to, numbered from zero.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public enum DynaPhaseDataType
    {
        Measurement1 = 0,
        Measurement2 = 1
    }
}
