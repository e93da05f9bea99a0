/*
 * Categories a stored data element can belong to, with Unknown as 0.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public enum DataElementCategory
    {
        Unknown = 0,
        Measurement = 1,
        Acquisition = 2,
        Sequence = 3,
        SystemCharacterization = 4,
        DynaPhaseSignal = 5,
    }
}
