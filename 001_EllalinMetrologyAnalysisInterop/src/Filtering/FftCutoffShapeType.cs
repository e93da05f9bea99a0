namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    /// @brief
    ///
    /// This enumeration defines the shape of the frequency cut-off for cuton and cutoff filters.
    public enum FftCutoffShapeType
    {
        Step,
        StepSimple,
        Gaussian,
    }
}
