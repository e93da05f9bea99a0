/*
 * Option sets for spectral processing: the preprocessing step, the FFT window, and the padding for
 * 1D and 2D transforms.
 */
namespace Ellalin.Metrology.Analysis.Interop.Spectrometry
{
    public enum PreprocessingType
    {
        ZeroNoData,
        CylRemove,
        CylFill,
        PlaneFill,
        Laplacian,
    }

    public enum FftWindowType
    {
        /// <summary>
        /// Starting at 1 makes Hann, Hamming and Blackman follow as 2, 3 and 4.
        /// </summary>
        Uniform = 1,
        Hann,
        Hamming,
        Blackman,
    }

    public enum FftPadding1DType
    {
        None,
        Pow2,
    }

    public enum FftPadding2DType
    {
        None,
        Square,
        Pow2Rectangle,
        Pow2Square,
    }
}
