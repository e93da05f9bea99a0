namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    /// @brief
    /// DerivativeAlgorithm enumerates the variations of the
    /// three, five, and finite point algorithms for rejecting noisy data points.
    public enum DerivativeAlgorithm
    {
        /// Calculate the two point derivative.
        D2p = 2,

        /// Calculate the three point derivative.
        D3p = 3,

        /// Calculate the five point derivative.
        D5p = 5,
    }
}
