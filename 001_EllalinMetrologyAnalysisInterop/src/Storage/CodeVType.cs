/*
 * Three kinds of CodeV data, numbered implicitly from Wavefront as 0.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public enum CodeVType
    {
        Wavefront,
        Surface,
        Filter,
    }
}
