// Stands in for the native analysis core (Ellalin.Metrology.Analysis.Core, the std library types and the
// native entry points Module1/NativeMethods/NativeApi/...): declarations with the signatures their call sites need.
// Entry points without a real implementation set the "native analysis core is not present" status.
#pragma warning disable
using Ellalin.Metrology.Analysis.Core.StandIn;
namespace std
{
    public unsafe partial struct _Bool_struct
    {
    }
    public unsafe partial struct _Container_base12
    {
    }
    public unsafe partial struct _Exception_ptr
    {
    }
    public unsafe partial struct _Iterator_base12
    {
    }
    public unsafe partial struct bo
    {
    }
    public unsafe partial struct bp
    {
    }
    public unsafe partial struct ca
    {
    }
    public unsafe partial struct cw
    {
    }
    public unsafe partial struct db
    {
    }
    public unsafe partial struct de
    {
    }
    public unsafe partial struct dh
    {
    }
    public unsafe partial struct exception
    {
    }
    public unsafe partial struct fc
    {
    }
    public unsafe partial struct ios_base
    {
        public unsafe partial struct failure
        {
        }
    }
    public unsafe partial struct jy
    {
    }
    public unsafe partial struct locale
    {
    }
    public unsafe partial struct runtime_error
    {
    }
    public unsafe partial struct system_error
    {
    }
}
namespace Ellalin.Metrology.Analysis.Core
{
    namespace Differentiation
    {
        public unsafe partial struct Derivative
        {
            public enum DerivativeType
            {
            }
        }
    }
    namespace Filling
    {
        public unsafe partial struct DataFiller
        {
        }
        public unsafe partial struct DifferentialFiller
        {
        }
        public unsafe partial struct StapleFiller
        {
        }
    }
    namespace Fitting
    {
        public unsafe partial struct ArrayGaussianFitter
        {
        }
        public unsafe partial struct ArrayNonLinearFitter
        {
        }
        public unsafe partial struct ConeFitter
        {
        }
        public unsafe partial struct CylinderFitter
        {
        }
        public enum FunctionCompletnessType
        {
        }
        public unsafe partial struct GaussianFitter
        {
        }
        public unsafe partial struct NonLinearFitter
        {
        }
        public unsafe partial struct PolyFitterVari
        {
        }
        public unsafe partial struct SphereFitter
        {
        }
        public unsafe partial struct ZernikeBaseFitter
        {
            public enum AutoCircleSchemeType
            {
            }
            public enum NormalizationType
            {
            }
            public enum OrientationType
            {
            }
        }
        public unsafe partial struct ZernikeFringeFitter
        {
            public enum FitOrderType
            {
            }
        }
        public enum ZernikeStandardFitter
        {
        }
    }
    namespace Fourier
    {
        public unsafe partial struct JMatrix
        {
        }
    }
    namespace Integration
    {
        public unsafe partial struct ArrayIntegral
        {
            public global::Ellalin.Metrology.Analysis.Core.Status* error;
        }
        public unsafe partial struct RectangularIntegral
        {
            public global::Ellalin.Metrology.Analysis.Core.Status* error;
        }
        public unsafe partial struct SurfaceEstimator
        {
            public global::Ellalin.Metrology.Analysis.Core.Status* error;
        }
    }
    namespace Spectrometry
    {
        public unsafe partial struct AmplitudeSpectrum
        {
        }
        public unsafe partial struct Brdf
        {
        }
        public enum FftPadding1DType
        {
        }
        public enum FftPadding2DType
        {
        }
        public unsafe partial struct FftWindow
        {
            public enum FftWindowType
            {
            }
        }
        public enum PreprocessingType
        {
        }
        public unsafe partial struct Psd
        {
        }
        public unsafe partial struct PsdLimitCurve
        {
        }
        public unsafe partial struct SpectralRmsContribution
        {
        }
    }
    namespace UnitConverters
    {
        public unsafe partial struct AccelerationConverter
        {
        }
        public unsafe partial struct AngleConverter
        {
        }
        public unsafe partial struct AngularAccelerationConverter
        {
        }
        public unsafe partial struct AngularFrequencyConverter
        {
        }
        public unsafe partial struct AngularJerkConverter
        {
        }
        public unsafe partial struct AngularVelocityConverter
        {
        }
        public unsafe partial struct AreaConverter
        {
        }
        public unsafe partial struct ArrayIndexConverter
        {
            /* UnitConverters/ArrayIndexConverter.cs:80 */ public double GetOffsetToPixels() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/ArrayIndexConverter.cs:63 */ public double GetPixelSize() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/ArrayIndexConverter.cs:38 */ public bool IsPixelSizeValid() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/ArrayIndexConverter.cs:71 */ public void SetOffsetToPixels(double a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
            /* UnitConverters/ArrayIndexConverter.cs:46 */ public void SetPixelSize(double a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
            /* UnitConverters/ArrayIndexConverter.cs:54 */ public void SetPixelSize(global::Ellalin.Metrology.Analysis.Core.UnitNumber* a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
        }
        public unsafe partial struct CountsConverter
        {
        }
        public unsafe partial struct FrequencyConverter
        {
        }
        public unsafe partial struct HeightConverter
        {
            /* UnitConverters/HeightConverter.cs:87 */ public double GetIntfScaleFactor() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/HeightConverter.cs:102 */ public double GetObliquityFactor() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/HeightConverter.cs:63 */ public double GetWaveLength() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/HeightConverter.cs:124 */ public bool IsIntfScaleFactorValid() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/HeightConverter.cs:136 */ public bool IsObliquityFactorValid() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/HeightConverter.cs:112 */ public bool IsWaveLengthValid() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/HeightConverter.cs:72 */ public static void SetUserWaveLength(double a0) { Native.NotPresent(); }
        }
        public unsafe partial struct JerkConverter
        {
        }
        public unsafe partial struct LateralConverter
        {
            /* UnitConverters/LateralConverter.cs:38 */ public double GetLateralResolution() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/LateralConverter.cs:56 */ public bool IsLateralResolutionValid() { fixed (void* self = &this) { Native.NotPresent(self); } return default; }
            /* UnitConverters/LateralConverter.cs:46 */ public void SetLateralResolution(double a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
        }
        public unsafe partial struct LateralFrequencyConverter
        {
        }
        public unsafe partial struct LinearConverter
        {
        }
        public unsafe partial struct MotorAccelerationConverter
        {
        }
        public unsafe partial struct MotorJerkConverter
        {
        }
        public unsafe partial struct MotorPositionConverter
        {
        }
        public unsafe partial struct MotorVelocityConverter
        {
        }
        public unsafe partial struct NoUnitsConverter
        {
        }
        public unsafe partial struct PercentConverter
        {
        }
        public unsafe partial struct PowerDensity2DConverter
        {
        }
        public unsafe partial struct PowerDensityConverter
        {
        }
        public unsafe partial struct PressureConverter
        {
        }
        public unsafe partial struct SlopeConverter
        {
        }
        public unsafe partial struct TemperatureConverter
        {
        }
        public unsafe partial struct TimeConverter
        {
        }
        public unsafe partial struct VelocityConverter
        {
        }
        public unsafe partial struct VolumeConverter
        {
        }
    }
    public unsafe partial struct AbortableController
    {
        /* AbortableController.cs:46 */ public static void Abort(global::Ellalin.Metrology.Analysis.Core.AbortableController* a0) { Native.NotPresent(a0); }
        /* AbortableController.cs:91 */ public static void Delete(global::Ellalin.Metrology.Analysis.Core.AbortableController* a0) { Native.NotPresent(a0); }
        /* AbortableController.cs:21 */ public static global::Ellalin.Metrology.Analysis.Core.Status* GetMainController() { Native.NotPresent(); return (global::Ellalin.Metrology.Analysis.Core.Status*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.Status)); }
        /* AbortableController.cs:64 */ public static bool IsAbortPending(global::Ellalin.Metrology.Analysis.Core.AbortableController* a0) { Native.NotPresent(a0); return default; }
        /* AbortableController.cs:38 */ public static bool IsMainAbortPending(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
        /* AbortableController.cs:21 */ public static void MainAbort(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); }
        /* AbortableController.cs:27 */ public static void MainReset(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); }
        /* AbortableController.cs:90 */ public static void Release(global::Ellalin.Metrology.Analysis.Core.AbortableController* a0) { Native.NotPresent(a0); }
        /* AbortableController.cs:52 */ public static void Reset(global::Ellalin.Metrology.Analysis.Core.AbortableController* a0) { Native.NotPresent(a0); }
    }
    public unsafe partial struct ArrayCycleRemover
    {
    }
    public unsafe partial struct ArrayExtrapolatorBase
    {
        public enum ExtrapolationEdge
        {
        }
    }
    public unsafe partial struct ArrayFitBase
    {
    }
    public unsafe partial struct ArrayPeakFinder
    {
    }
    public unsafe partial struct ArrayPolyExtrapolator
    {
    }
    public unsafe partial struct ArrayPolyFitter
    {
        public enum SurfType
        {
        }
    }
    public unsafe partial struct ArrayValueExtrapolator
    {
    }
    public unsafe partial struct Clipper
    {
    }
    public unsafe partial struct ComplexUnitNumber
    {
    }
    public unsafe partial struct EdgeSizeRemover
    {
    }
    public enum ElementRes
    {
    }
    public unsafe partial struct Fft1D
    {
    }
    public unsafe partial struct FitBase
    {
    }
    public unsafe partial struct fo
    {
    }
    public unsafe partial struct fp
    {
    }
    public unsafe partial struct FrameBufferSubSampler
    {
        /* FrameBufferSubSampler.cs:29 */ public global::Ellalin.Metrology.Analysis.Core.Status GetLastError() { fixed (void* self = &this) { return *Native.StatusOf(self); } }
        public unsafe partial struct interop
        {
            /* FrameBufferSubSampler.cs:46 */ public static int GetSampleScale(global::Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler* a0) { Native.NotPresent(a0); return default; }
            /* FrameBufferSubSampler.cs:59 */ public static int GetSamplingMode(global::Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler* a0) { Native.NotPresent(a0); return default; }
        }
        public enum SampleMode
        {
        }
    }
    public unsafe partial struct FunctionOfXY
    {
    }
    public unsafe partial struct Histogram
    {
    }
    public unsafe partial struct Histogram2D
    {
    }
    public unsafe partial struct HistogramPeakFinder
    {
    }
    public unsafe partial struct ImageScalingParameters
    {
        public enum ImageScaleMode
        {
        }
    }
    public unsafe partial struct IntPoint2D
    {
    }
    public unsafe partial struct MatrixAverager
    {
    }
    public unsafe partial struct MatrixOperator
    {
    }
    public unsafe partial struct MatrixSinCosAverager
    {
    }
    public unsafe partial struct MatrixSlicer
    {
    }
    public unsafe partial struct MatrixSubSampler
    {
        public enum SampleMode
        {
        }
    }
    public unsafe partial struct ModeFitter
    {
    }
    public unsafe partial struct PeakComparer
    {
    }
    public unsafe partial struct PeakFilter
    {
    }
    public unsafe partial struct PeakFinder
    {
    }
    public unsafe partial struct PeakInfo
    {
    }
    public unsafe partial struct PeakInfoList
    {
    }
    public unsafe partial struct PeakLocationComparerAscending
    {
    }
    public unsafe partial struct PeakLocationComparerDescending
    {
    }
    public unsafe partial struct PeakLocationFilter
    {
    }
    public unsafe partial struct PeakMidPointStats
    {
    }
    public unsafe partial struct PeakMinimumStats
    {
    }
    public unsafe partial struct PeakSigmaWidthStats
    {
    }
    public unsafe partial struct PeakStats
    {
    }
    public unsafe partial struct PeakValueComparerAscending
    {
    }
    public unsafe partial struct PeakValueComparerDescending
    {
    }
    public unsafe partial struct PeakValueFilter
    {
    }
    public unsafe partial struct Point2D
    {
    }
    public unsafe partial struct PolyFitter
    {
    }
    public unsafe partial struct RegionFinderConnected
    {
        public enum RegionTypeType
        {
        }
    }
    public unsafe partial struct RegionIdSet
    {
        /* RegionStatsProcesser.cs:271 */ public global::Ellalin.Metrology.Analysis.Core.Status* OuterVectorBegin() { fixed (void* self = &this) { Native.NotPresent(self); } return (global::Ellalin.Metrology.Analysis.Core.Status*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.Status)); }
        /* RegionStatsProcesser.cs:271 */ public global::Ellalin.Metrology.Analysis.Core.Status* OuterVectorEnd() { fixed (void* self = &this) { Native.NotPresent(self); } return (global::Ellalin.Metrology.Analysis.Core.Status*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.Status)); }
    }
    public unsafe partial struct RegionStatsData
    {
        public int m_regionId;
    }
    public unsafe partial struct RegionStatsProcesser
    {
    }
    public unsafe partial struct RemoveRotationallyInvariantSurface
    {
    }
    public unsafe partial struct Segmenter
    {
    }
    public unsafe partial struct SlopeHistogram
    {
    }
    public unsafe partial struct SpikeClipper
    {
    }
    public unsafe partial struct Trimmer
    {
        public enum TrimMode
        {
        }
    }
}
namespace Ellalin.Metrology.Analysis.Core.Calculation
{
    namespace Fringe
    {
        public unsafe partial struct FringeVisibility
        {
        }
    }
    namespace Texture
    {
        public unsafe partial struct Birmingham14Leftovers
        {
        }
        public unsafe partial struct Iso13565_2
        {
        }
        public unsafe partial struct Iso25178_2SdcParams
        {
            public unsafe partial struct CaliperedVolumesType
            {
            }
            public unsafe partial struct InspectedVolumesType
            {
            }
            public unsafe partial struct SxpType
            {
            }
        }
        public unsafe partial struct MaterialRatio
        {
            public unsafe partial struct MaterialRatioCurve
            {
            }
        }
        public unsafe partial struct MatProb
        {
        }
        public unsafe partial struct SRz
        {
        }
        public unsafe partial struct SwedeHt
        {
        }
        public unsafe partial struct TextureAspectRatio
        {
        }
    }
    namespace WaterSegmentation
    {
        public unsafe partial struct Iso25178
        {
        }
        public unsafe partial struct WatershedSegmentation
        {
        }
        public unsafe partial struct WolfPruning
        {
        }
    }
    public unsafe partial struct Area
    {
    }
    public unsafe partial struct Astigmatism
    {
    }
    public unsafe partial struct Autocorrelation
    {
    }
    public unsafe partial struct AutocorrelationLength
    {
    }
    public unsafe partial struct CenterFinder
    {
    }
    public unsafe partial struct CircleFit
    {
    }
    public unsafe partial struct CircleFitBase
    {
    }
    public unsafe partial struct Circularity
    {
    }
    public unsafe partial struct CountValid
    {
    }
    public unsafe partial struct CrossSectionalArea
    {
        public global::Ellalin.Metrology.Analysis.Core.Status* error;
        /* Calculation/CrossSectionalArea.cs:28 */ public static int GetReferenceType(global::Ellalin.Metrology.Analysis.Core.Calculation.CrossSectionalArea* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/CrossSectionalArea.cs:35 */ public static void SetReferenceType(global::Ellalin.Metrology.Analysis.Core.Calculation.CrossSectionalArea* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.ReferenceTypes a1) { Native.NotPresent(a0); }
    }
    public enum DerivativeAlgorithm
    {
    }
    public unsafe partial struct GradientDensity
    {
        public global::Ellalin.Metrology.Analysis.Core.Status* error;
        /* Calculation/GradientDensity.cs:19 */ public static void Calculate(global::Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2) { Native.NotPresent(a0); }
        /* Calculation/GradientDensity.cs:65 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetMaxSlope(global::Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
        /* Calculation/GradientDensity.cs:56 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetMinSlope(global::Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
        /* Calculation/GradientDensity.cs:39 */ public static int GetNAngleBins(global::Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/GradientDensity.cs:46 */ public static int GetNSlopeBins(global::Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/GradientDensity.cs:32 */ public static void SetParameters(global::Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity* a0, int a1, int a2, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a3, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a4) { Native.NotPresent(a0); }
    }
    public unsafe partial struct Homogeneity
    {
    }
    public unsafe partial struct Iso10110Prt5
    {
    }
    public unsafe partial struct IsoFlatness
    {
    }
    public unsafe partial struct Length
    {
    }
    public unsafe partial struct MaximumEnclosedCircle
    {
    }
    public unsafe partial struct Median
    {
    }
    public unsafe partial struct MinEnclosingRect
    {
    }
    public unsafe partial struct MinimumEnclosingCircleData
    {
    }
    public unsafe partial struct MinimumEnclosingCircleRegion
    {
    }
    public unsafe partial struct OgiveError
    {
    }
    public unsafe partial struct PeakValley
    {
    }
    public unsafe partial struct PeakValleyStats
    {
    }
    public unsafe partial struct Perimeter
    {
    }
    public unsafe partial struct Power
    {
    }
    public unsafe partial struct Pvr
    {
        public enum ClipMode
        {
        }
        public unsafe partial struct ErrorCode
        {
            public static int ErrorGreater;
            public static int ErrorLess;
        }
    }
    public unsafe partial struct RadCrv
    {
    }
    public unsafe partial struct Radius
    {
        public enum CenterBehaviorType
        {
        }
    }
    public enum ReferenceTypes
    {
    }
    public unsafe partial struct Sag
    {
    }
    public unsafe partial struct SizeStats
    {
    }
    public unsafe partial struct SlopeAnalysis
    {
        public global::Ellalin.Metrology.Analysis.Core.Status* error;
        /* Calculation/SlopeAnalysis.cs:233 */ public static void Calculate(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a2, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a3, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a4) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:251 */ public static void Calculate(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a2, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a3, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a4) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:175 */ public static void CalculateMag(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:189 */ public static void CalculateMag(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:205 */ public static void CalculateSubSample(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:218 */ public static void CalculateSubSample(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:114 */ public static void CalculateX(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:130 */ public static void CalculateX(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:145 */ public static void CalculateY(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:159 */ public static void CalculateY(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:61 */ public static int GetAlgorithm(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/SlopeAnalysis.cs:80 */ public static int GetSubSampleMatrixBy(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/SlopeAnalysis.cs:66 */ public static void SetAlgorithm(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.DerivativeAlgorithm a1) { Native.NotPresent(a0); }
        /* Calculation/SlopeAnalysis.cs:85 */ public static void SetSubSampleMatrixBy(global::Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* a0, int a1) { Native.NotPresent(a0); }
    }
    public unsafe partial struct SumStats
    {
    }
    public unsafe partial struct SurfaceStats
    {
    }
    public unsafe partial struct Tilt
    {
    }
    public unsafe partial struct VolumeStats
    {
    }
}
namespace Ellalin.Metrology.Analysis.Core.Filtering
{
    public unsafe partial struct ArrayConvolveFilter
    {
        public int FilterSize;
        public global::Ellalin.Metrology.Analysis.Core.Filtering.ArrayConvolveFilter.FilterMethod FilterType;
        public bool IsError;
        /* Filtering/ArrayConvolveFilter.cs:29 */ public global::System.Exception GetFilterException() { fixed (void* self = &this) { Native.NotPresent(self); } fixed (void* self = &this) { return Module1.cuw(Native.StatusOf(self)); } }
        public enum FilterMethod
        {
        }
    }
    public unsafe partial struct ArrayFftFilter
    {
        public global::Ellalin.Metrology.Analysis.Core.Filtering.FftCutoff.ShapeType CutoffShape;
        public global::Ellalin.Metrology.Analysis.Core.Filtering.ArrayFftFilter.FilterSurface FilterSurf;
        public bool IsError;
        public global::Ellalin.Metrology.Analysis.Core.Spectrometry.FftPadding1DType Padding;
        public global::Ellalin.Metrology.Analysis.Core.Spectrometry.PreprocessingType PreprocessingMethod;
        public global::Ellalin.Metrology.Analysis.Core.Spectrometry.FftWindow.FftWindowType WindowFunction;
        /* Filtering/ArrayFftFilter.cs:119 */ public void Extract(global::Ellalin.Metrology.Analysis.Core.DoubleArray* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a3) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/ArrayFftFilter.cs:129 */ public void Extract(global::Ellalin.Metrology.Analysis.Core.DoubleArray* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/ArrayFftFilter.cs:26 */ public global::System.Exception GetFilterException() { fixed (void* self = &this) { Native.NotPresent(self); } fixed (void* self = &this) { return Module1.cuw(Native.StatusOf(self)); } }
        public enum FilterSurface
        {
        }
    }
    public unsafe partial struct ArrayFilterBase
    {
    }
    public unsafe partial struct ArraySplineFilter
    {
        public global::Ellalin.Metrology.Analysis.Core.Filtering.ArraySplineFilter.FilterSurface FilterSurf;
        public double FreqCeiling;
        public double FreqFloor;
        public bool IsError;
        public double PixelSize;
        public global::Ellalin.Metrology.Analysis.Core.Filtering.ArraySplineFilter.SplineType SType;
        public double WavelengthCeiling;
        public double WavelengthFloor;
        /* Filtering/ArraySplineFilter.cs:144 */ public void Extract(global::Ellalin.Metrology.Analysis.Core.DoubleArray* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a3) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/ArraySplineFilter.cs:158 */ public void Extract(global::Ellalin.Metrology.Analysis.Core.DoubleArray* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/ArraySplineFilter.cs:131 */ public void Filter(global::Ellalin.Metrology.Analysis.Core.DoubleArray* a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/ArraySplineFilter.cs:133 */ public global::System.Exception GetFilterException() { fixed (void* self = &this) { Native.NotPresent(self); } fixed (void* self = &this) { return Module1.cuw(Native.StatusOf(self)); } }
        public enum FilterSurface
        {
        }
        public enum SplineType
        {
        }
    }
    public unsafe partial struct ConvolveFilter
    {
        public bool AllowMultipleThreads;
        public bool AvgBad;
        public bool IsError;
        public int KernelHeight;
        public double KernelRadius;
        public global::Ellalin.Metrology.Analysis.Core.Filtering.ConvolveFilter.KernelShapeType KernelShape;
        public int KernelWidth;
        public global::Ellalin.Metrology.Analysis.Core.Filtering.ConvolveFilter.FilterMethod RadialFilterType;
        /* Filtering/ConvolveFilter.cs:52 */ public global::System.Exception GetFilterException() { fixed (void* self = &this) { Native.NotPresent(self); } fixed (void* self = &this) { return Module1.cuw(Native.StatusOf(self)); } }
        public enum FilterMethod
        {
        }
        public enum KernelShapeType
        {
        }
    }
    public unsafe partial struct ConvolveKernelFilter
    {
        public global::Ellalin.Metrology.Analysis.Core.Filtering.ConvolveKernelFilter.FilterMethod FilterType;
        /* Filtering/ConvolveKernelFilter.cs:125 */ public void SetKernel(global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/ConvolveKernelFilter.cs:134 */ public void SetKernel(global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/ConvolveKernelFilter.cs:49 */ public void SetWeightingFactor(int a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/ConvolveKernelFilter.cs:57 */ public void SetWeightingFactor(double a0) { fixed (void* self = &this) { Native.NotPresent(self); } }
        public enum FilterMethod
        {
        }
    }
    public unsafe partial struct CutoffInPixels
    {
        /* Filtering/CutoffInPixels.cs:73 */ public void Destroy() { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/CutoffInPixels.cs:20 */ public global::Ellalin.Metrology.Analysis.Core.Status GetLastError() { fixed (void* self = &this) { return *Native.StatusOf(self); } }
        public unsafe partial struct interop
        {
            /* Filtering/CutoffInPixels.cs:31 */ public static global::Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* Create(global::Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); return a0; }
            /* Filtering/CutoffInPixels.cs:52 */ public static global::Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* Create(global::Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2) { Native.NotPresent(a0); return a0; }
        }
    }
    public unsafe partial struct FftCutoff
    {
        public enum ShapeType
        {
        }
    }
    public unsafe partial struct FftFilter
    {
        public global::Ellalin.Metrology.Analysis.Core.Filtering.FftCutoff.ShapeType CutOffShape;
        public bool IsError;
        /* Filtering/FftFilter.cs:110 */ public void Extract(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a3) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/FftFilter.cs:128 */ public void Extract(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a3) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/FftFilter.cs:22 */ public global::System.Exception GetFilterException() { fixed (void* self = &this) { Native.NotPresent(self); } fixed (void* self = &this) { return Module1.cuw(Native.StatusOf(self)); } }
    }
    public unsafe partial struct SplineFilter
    {
        public static double WavelengthPixReasonableMin;
        public bool IsError;
        /* Filtering/SplineFilter.cs:111 */ public void Extract(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a3) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/SplineFilter.cs:129 */ public void Extract(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a3) { fixed (void* self = &this) { Native.NotPresent(self); } }
        /* Filtering/SplineFilter.cs:24 */ public global::System.Exception GetFilterException() { fixed (void* self = &this) { Native.NotPresent(self); } fixed (void* self = &this) { return Module1.cuw(Native.StatusOf(self)); } }
    }
}
namespace Ellalin.Metrology.Analysis.Core
{
unsafe partial struct FrameBufferImageConverter
{
    public unsafe partial struct interop
    {
        /* FrameBufferImageConverter.cs:78 */ public static global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* GetImageScalingParameters(global::Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter* a0) { Native.NotPresent(a0); return (global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters)); }
    }
}
}
namespace Ellalin.Metrology.Analysis.Core
{
unsafe partial struct Functions
{
    /* ModeFitter.cs:58 */ public static double ModeFit_Count(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:125 */ public static int ModeFit_NumberOfBins(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:107 */ public static double ModeFit_OffsetCoef(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:159 */ public static int ModeFit_PeakFilterSize(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:132 */ public static void ModeFit_SetNumberOfBins(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0, int a1) { Native.NotPresent(a0); }
    /* ModeFitter.cs:115 */ public static void ModeFit_SetOffsetCoef(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0, double a1) { Native.NotPresent(a0); }
    /* ModeFitter.cs:167 */ public static void ModeFit_SetPeakFilterSize(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0, int a1) { Native.NotPresent(a0); }
    /* ModeFitter.cs:149 */ public static void ModeFit_SetSlopeFilterSize(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0, int a1) { Native.NotPresent(a0); }
    /* ModeFitter.cs:77 */ public static void ModeFit_SetXCoef(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0, double a1) { Native.NotPresent(a0); }
    /* ModeFitter.cs:96 */ public static void ModeFit_SetYCoef(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0, double a1) { Native.NotPresent(a0); }
    /* ModeFitter.cs:142 */ public static int ModeFit_SlopeFilterSize(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:69 */ public static double ModeFit_XCoef(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:88 */ public static double ModeFit_YCoef(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:15 */ public static double ModeReferencePoint_SearchX1(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:16 */ public static double ModeReferencePoint_SearchY1(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0) { Native.NotPresent(a0); return default; }
    /* ModeFitter.cs:26 */ public static void ModeReferencePoint_SetSearchPoint1(global::Ellalin.Metrology.Analysis.Core.ModeFitter* a0, double a1, double a2) { Native.NotPresent(a0); }
    /* PolyFitter.cs:43 */ public static void PolyFit_FitMatrix2(global::Ellalin.Metrology.Analysis.Core.PolyFitter* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2) { Native.NotPresent(a0); }
    /* PolyFitter.cs:68 */ public static void PolyFit_FitMatrix2(global::Ellalin.Metrology.Analysis.Core.PolyFitter* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Core
{
unsafe partial struct interop
{
    /* Filtering/CutoffInPixels.cs:39 */ public static void Delete(global::Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* a0) { Native.NotPresent(a0); }
    /* Filtering/CutoffInPixels.cs:27 */ public static void* New(ulong a0) { Native.NotPresent(); return null; }
    /* FrameBufferSubSampler.cs:28 */ public static void Sample(global::Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler* a0, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a1, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a2, int a3, int a4) { Native.NotPresent(a0); }
    /* FrameBufferSubSampler.cs:34 */ public static void Sample(global::Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler* a0, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a1, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a2) { Native.NotPresent(a0); }
    /* FrameBufferSubSampler.cs:50 */ public static void SetSampleScale(global::Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler* a0, int a1) { Native.NotPresent(a0); }
    /* FrameBufferSubSampler.cs:63 */ public static void SetSamplingMode(global::Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler* a0, global::Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler.SampleMode a1) { Native.NotPresent(a0); }
    /* FrameBufferImageConverter.cs:215 */ public static void TransferIntensityValue(global::Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter* a0, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a1, int a2, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a3, int a4, int a5, global::Ellalin.Metrology.Analysis.Core.RegionIdMatrix2D* a6) { Native.NotPresent(a0); }
    /* FrameBufferImageConverter.cs:217 */ public static void TransferIntensityValue(global::Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter* a0, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a1, int a2, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a3, int a4, int a5, void* a6) { Native.NotPresent(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Core
{
unsafe partial struct MatrixImageConverter
{
    public unsafe partial struct interop
    {
        /* MatrixImageConverter.cs:338 */ public static global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* GetImageScalingParameters(global::Ellalin.Metrology.Analysis.Core.MatrixImageConverter* a0) { Native.NotPresent(a0); return (global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters)); }
    }
}
}
namespace Ellalin.Metrology.Analysis.Core.NShear
{
    public unsafe partial struct RiSeparator
    {
    }
}
namespace Ellalin.Metrology.Analysis.Core.Solver
{
    public unsafe partial struct ComplexSVD
    {
        public global::Ellalin.Metrology.Analysis.Core.Status* error;
    }
    public unsafe partial struct LU
    {
        public global::Ellalin.Metrology.Analysis.Core.Status* error;
    }
    public unsafe partial struct QR
    {
        public global::Ellalin.Metrology.Analysis.Core.Status* error;
    }
    public unsafe partial struct SVD
    {
        public global::Ellalin.Metrology.Analysis.Core.Status* error;
    }
}
namespace Ellalin.Metrology.Analysis.Core.Storage
{
    public unsafe partial struct AcquisitionElement
    {
    }
    public unsafe partial struct AcquisitionReadParameters
    {
    }
    public unsafe partial struct AcquisitionSaveParameters
    {
    }
    public unsafe partial struct DataElement
    {
    }
    public unsafe partial struct DataFiler
    {
    }
    public unsafe partial struct DynaPhaseSignalElement
    {
        public enum AttributePrefix
        {
        }
        public enum DataPrefix
        {
        }
    }
    public unsafe partial struct FrameBufferLoader
    {
    }
    public unsafe partial struct FrameBufferSaver
    {
    }
    public unsafe partial struct IOChunker
    {
    }
    public unsafe partial struct MeasurementElement
    {
    }
    public unsafe partial struct NameGenerator
    {
    }
    public unsafe partial struct SequenceElement
    {
    }
    public unsafe partial struct StlReader
    {
    }
    public unsafe partial struct StlWriter
    {
    }
    public unsafe partial struct SysCharElement
    {
    }
    public unsafe partial struct UnitConverterSet
    {
    }
}
namespace Ellalin.Metrology.Analysis.Core
{
unsafe partial struct UnitManager
{
    public global::Ellalin.Metrology.Analysis.Core.ManagerRecord* manager;
}
}
namespace Ellalin.Metrology.Analysis.Interop
{
    internal static unsafe partial class BindingFcns
    {
        /* Fitting/ArrayGaussianFitter.cs:74 */ public static double ArrayGaussianFitter_GetScale(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* a0) { Native.NotPresent(a0); return default; }
        /* Fitting/ArrayGaussianFitter.cs:52 */ public static double ArrayGaussianFitter_GetSigma(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* a0) { Native.NotPresent(a0); return default; }
        /* Fitting/ArrayGaussianFitter.cs:30 */ public static double ArrayGaussianFitter_GetX0(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* a0) { Native.NotPresent(a0); return default; }
        /* Fitting/ArrayGaussianFitter.cs:83 */ public static void ArrayGaussianFitter_SetScale(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* a0, double a1) { Native.NotPresent(a0); }
        /* Fitting/ArrayGaussianFitter.cs:61 */ public static void ArrayGaussianFitter_SetSigma(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* a0, double a1) { Native.NotPresent(a0); }
        /* Fitting/ArrayGaussianFitter.cs:39 */ public static void ArrayGaussianFitter_SetX0(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* a0, double a1) { Native.NotPresent(a0); }
        /* Fitting/ArrayNonLinearFitter.cs:62 */ public static bool ArrayNonLinearFitter_GetAutoFit(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter* a0) { Native.NotPresent(a0); return default; }
        /* Fitting/ArrayNonLinearFitter.cs:48 */ public static double ArrayNonLinearFitter_GetFitCount(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter* a0) { Native.NotPresent(a0); return default; }
        /* Fitting/ArrayNonLinearFitter.cs:72 */ public static void ArrayNonLinearFitter_SetAutoFit(global::Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter* a0, bool a1) { Native.NotPresent(a0); }
        /* ArrayPolyExtrapolator.cs:43 */ public static int ArrayPolyExtrapolator_GetFitSizeProperty(global::Ellalin.Metrology.Analysis.Core.ArrayPolyExtrapolator* a0) { Native.NotPresent(a0); return default; }
        /* ArrayPolyExtrapolator.cs:25 */ public static int ArrayPolyExtrapolator_GetSurfTypeProperty(global::Ellalin.Metrology.Analysis.Core.ArrayPolyExtrapolator* a0) { Native.NotPresent(a0); return default; }
        /* ArrayPolyExtrapolator.cs:50 */ public static void ArrayPolyExtrapolator_SetFitSizeProperty(global::Ellalin.Metrology.Analysis.Core.ArrayPolyExtrapolator* a0, int a1) { Native.NotPresent(a0); }
        /* ArrayPolyExtrapolator.cs:32 */ public static void ArrayPolyExtrapolator_SetSurfTypeProperty(global::Ellalin.Metrology.Analysis.Core.ArrayPolyExtrapolator* a0, global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter.SurfType a1) { Native.NotPresent(a0); }
        /* ArrayValueExtrapolator.cs:26 */ public static double ArrayValueExtrapolator_GetExtrapolationValue(global::Ellalin.Metrology.Analysis.Core.ArrayValueExtrapolator* a0) { Native.NotPresent(a0); return default; }
        /* ArrayValueExtrapolator.cs:33 */ public static void ArrayValueExtrapolator_SetExtrapolationValue(global::Ellalin.Metrology.Analysis.Core.ArrayValueExtrapolator* a0, double a1) { Native.NotPresent(a0); }
        /* Fitting/PolyFitterVari.cs:80 */ public static void FitBase_FitPoints(global::Ellalin.Metrology.Analysis.Core.Status* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
        /* Fitting/PolyFitterVari.cs:104 */ public static void FitBase_GenerateMatrix(global::Ellalin.Metrology.Analysis.Core.Status* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, bool a2) { Native.NotPresent(a0); }
        /* Fitting/PolyFitterVari.cs:92 */ public static void FitBase_GeneratePoints(global::Ellalin.Metrology.Analysis.Core.Status* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1, bool a2) { Native.NotPresent(a0); }
        /* Fitting/PolyFitterVari.cs:22 */ public static global::Ellalin.Metrology.Analysis.Interop.Fitting.FitStatus FitBase_GetStatus(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); return default; }
        /* Fitting/PolyFitterVari.cs:24 */ public static global::System.Exception MetFitBaseException_Create(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
        /* Fitting/PolyFitterVari.cs:44 */ public static double PolyFitterVari_GetCoefOne(global::Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
        /* Fitting/PolyFitterVari.cs:33 */ public static int PolyFitterVari_GetCoefPos(global::Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
        /* Fitting/PolyFitterVari.cs:22 */ public static global::Ellalin.Metrology.Analysis.Core.Status* PolyFitterVari_GetFitBase(global::Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* a0) { return Native.StatusOf(a0); }
        /* Fitting/PolyFitterVari.cs:37 */ public static void PolyFitterVari_SetCoef(global::Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* a0, int a1, int a2, double a3) { Native.NotPresent(a0); }
        /* Fitting/PolyFitterVari.cs:56 */ public static void PolyFitterVari_SetCoef(global::Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
        /* Fitting/PolyFitterVari.cs:67 */ public static void PolyFitterVari_SetCoefficientWindow(global::Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* a0, double a1, double a2) { Native.NotPresent(a0); }
        /* Fitting/PolyFitterVari.cs:115 */ public static void PolyFitterVari_SetFunctionType(global::Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.FunctionCompletnessType a1) { Native.NotPresent(a0); }
        /* Fitting/PolyFitterVari.cs:32 */ public static void PolyFitterVari_SetOrder(global::Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* a0, int a1, int a2) { Native.NotPresent(a0); }
    }
    internal static unsafe partial class CoreErrorInfo
    {
        /* Calculation/GradientDensity.cs:20 */ public static bool IsErrorOccurred(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    }
    internal static unsafe partial class CUtility
    {
        /* ImageScalingParameters.cs:49 */ public static global::System.Exception CreateException(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
        /* ImageScalingParameters.cs:47 */ public static bool IsFailure(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    }
    internal static unsafe partial class ImageScalingParametersmanaged
    {
        /* ImageScalingParameters.cs:144 */ public static void CalculateScale(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* ImageScalingParameters.cs:153 */ public static void CalculateScale(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* ImageScalingParameters.cs:78 */ public static double GetFixedHigh(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { Native.NotPresent(a0); return default; }
        /* ImageScalingParameters.cs:86 */ public static double GetFixedLow(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { Native.NotPresent(a0); return default; }
        /* ImageScalingParameters.cs:134 */ public static double GetHighValue(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { Native.NotPresent(a0); return default; }
        /* ImageScalingParameters.cs:126 */ public static double GetLowValue(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { Native.NotPresent(a0); return default; }
        /* ImageScalingParameters.cs:57 */ public static double GetPercentHigh(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { Native.NotPresent(a0); return default; }
        /* ImageScalingParameters.cs:65 */ public static double GetPercentLow(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { Native.NotPresent(a0); return default; }
        /* ImageScalingParameters.cs:94 */ public static double GetRmsScale(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { Native.NotPresent(a0); return default; }
        /* ImageScalingParameters.cs:106 */ public static uint GetSaturationColor(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { return Native.State<ScalingState>(a0).SaturationColor; }
        /* ImageScalingParameters.cs:32 */ public static int GetScaleMode(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { Native.NotPresent(a0); return default; }
        /* ImageScalingParameters.cs:47 */ public static global::Ellalin.Metrology.Analysis.Core.Status* GetStatus(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0) { return Native.StatusOf(a0); }
        /* ImageScalingParameters.cs:71 */ public static void SetFixedValues(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0, double a1, double a2) { Native.NotPresent(a0); }
        /* ImageScalingParameters.cs:46 */ public static void SetPercentValues(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0, double a1, double a2) { Native.NotPresent(a0); }
        /* ImageScalingParameters.cs:98 */ public static void SetRmsScale(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0, double a1) { Native.NotPresent(a0); }
        /* ImageScalingParameters.cs:117 */ public static void SetSaturationColor(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0, uint a1) { Native.State<ScalingState>(a0).SaturationColor = a1; }
        /* ImageScalingParameters.cs:39 */ public static void SetScaleMode(global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters* a0, global::Ellalin.Metrology.Analysis.Core.ImageScalingParameters.ImageScaleMode a1) { Native.NotPresent(a0); }
    }
    internal static unsafe partial class MF_FOLDER_LIB_INTERNAL_UTILS
    {
        public static unsafe partial class UNIT_NUMBER
        {
            /* Calculation/RadCrv.cs:88 */ public static object dataAndUnit(global::Ellalin.Metrology.Analysis.Core.UnitNumber* a0) { Native.NotPresent(a0); return default; }
        }
    }
    internal static unsafe partial class MF_Std
    {
        public static unsafe partial class StdStats
        {
            /* Calculation/RadCrv.cs:26 */ public static global::System.Exception exception_FromStatus(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
        }
    }
    internal static unsafe partial class NativeApi
    {
        /* Histogram.cs:248 */ public static void Histogram_Filter(global::Ellalin.Metrology.Analysis.Core.Histogram* a0, global::Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase* a1) { Native.NotPresent(a0); }
        /* Histogram.cs:161 */ public static bool Histogram_get_AllowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); return default; }
        /* Histogram.cs:216 */ public static double Histogram_get_BinWidth(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); return default; }
        /* Histogram.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.Status* Histogram_get_error(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { return Native.StatusOf(a0); }
        /* Histogram.cs:51 */ public static double Histogram_get_lower_limit(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); return default; }
        /* Histogram.cs:195 */ public static int Histogram_get_MaxCount(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); return default; }
        /* Histogram.cs:204 */ public static int Histogram_get_MinCount(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); return default; }
        /* Histogram.cs:176 */ public static int Histogram_get_NumberBins(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); return default; }
        /* Histogram.cs:235 */ public static int Histogram_get_totalCount(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); return default; }
        /* Histogram.cs:60 */ public static double Histogram_get_upper_limit(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); return default; }
        /* Histogram.cs:31 */ public static bool Histogram_has_error(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { return Module1.dod(Native.StatusOf(a0)); }
        /* Histogram.cs:151 */ public static void Histogram_ResetCounts(global::Ellalin.Metrology.Analysis.Core.Histogram* a0) { Native.NotPresent(a0); }
        /* Histogram.cs:165 */ public static void Histogram_set_AllowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Histogram* a0, bool a1) { Native.NotPresent(a0); }
        /* Histogram.cs:221 */ public static void Histogram_set_BinWidth(global::Ellalin.Metrology.Analysis.Core.Histogram* a0, double a1) { Native.NotPresent(a0); }
        /* Histogram.cs:181 */ public static void Histogram_set_NumberBins(global::Ellalin.Metrology.Analysis.Core.Histogram* a0, int a1) { Native.NotPresent(a0); }
        /* Histogram.cs:135 */ public static void Histogram_SetLimits(global::Ellalin.Metrology.Analysis.Core.Histogram* a0, double a1, double a2) { Native.NotPresent(a0); }
        /* Histogram.cs:116 */ public static void Histogram_SetLimitsBins(global::Ellalin.Metrology.Analysis.Core.Histogram* a0, double a1, double a2, int a3) { Native.NotPresent(a0); }
        /* Histogram.cs:90 */ public static void Histogram_SetLimitsDelta(global::Ellalin.Metrology.Analysis.Core.Histogram* a0, double a1, double a2, double a3) { Native.NotPresent(a0); }
        /* Histogram2D.cs:48 */ public static void Histogram2D_CalcDouble(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a3) { Native.NotPresent(a0); }
        /* Histogram2D.cs:116 */ public static bool Histogram2D_get_AllowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:164 */ public static double Histogram2D_get_BinWidthX(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:174 */ public static double Histogram2D_get_BinWidthY(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:33 */ public static global::Ellalin.Metrology.Analysis.Core.Status* Histogram2D_get_error(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { return Native.StatusOf(a0); }
        /* Histogram2D.cs:70 */ public static double Histogram2D_get_highLimitX(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:88 */ public static double Histogram2D_get_highLimitY(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:61 */ public static double Histogram2D_get_lowLimitX(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:79 */ public static double Histogram2D_get_lowLimitY(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:185 */ public static int Histogram2D_get_MaxCount(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:194 */ public static int Histogram2D_get_MinCount(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:129 */ public static int Histogram2D_get_NumberBinsX(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:146 */ public static int Histogram2D_get_NumberBinsY(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:205 */ public static int Histogram2D_get_totalCounts(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { Native.NotPresent(a0); return default; }
        /* Histogram2D.cs:32 */ public static bool Histogram2D_has_error(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0) { return Module1.dod(Native.StatusOf(a0)); }
        /* Histogram2D.cs:120 */ public static void Histogram2D_set_AllowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0, bool a1) { Native.NotPresent(a0); }
        /* Histogram2D.cs:134 */ public static void Histogram2D_set_NumberBinsX(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0, int a1) { Native.NotPresent(a0); }
        /* Histogram2D.cs:150 */ public static void Histogram2D_set_NumberBinsY(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0, int a1) { Native.NotPresent(a0); }
        /* Histogram2D.cs:103 */ public static void Histogram2D_SetLimits(global::Ellalin.Metrology.Analysis.Core.Histogram2D* a0, double a1, double a2, double a3, double a4) { Native.NotPresent(a0); }
        /* MatrixAverager.cs:125 */ public static void MatrixAverager_Calculate(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0) { Native.NotPresent(a0); }
        /* MatrixAverager.cs:140 */ public static int MatrixAverager_get_AverageCount(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0) { Native.NotPresent(a0); return default; }
        /* MatrixAverager.cs:153 */ public static float MatrixAverager_get_averageMinimumValidPct(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0) { Native.NotPresent(a0); return default; }
        /* MatrixAverager.cs:49 */ public static global::Ellalin.Metrology.Analysis.Core.Status* MatrixAverager_get_error(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0) { return Native.StatusOf(a0); }
        /* MatrixAverager.cs:194 */ public static bool MatrixAverager_get_IsStandardDeviationCalculated(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0) { Native.NotPresent(a0); return default; }
        /* MatrixAverager.cs:175 */ public static bool MatrixAverager_get_ProcessNoDataValues(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0) { Native.NotPresent(a0); return default; }
        /* MatrixAverager.cs:48 */ public static bool MatrixAverager_has_error(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0) { return Module1.dod(Native.StatusOf(a0)); }
        /* MatrixAverager.cs:47 */ public static void MatrixAverager_Initialize(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0, global::Ellalin.Metrology.Analysis.Core.InternalWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.InternalWindow2D* a2) { Native.NotPresent(a0); }
        /* MatrixAverager.cs:62 */ public static void MatrixAverager_Initialize(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0, global::Ellalin.Metrology.Analysis.Core.InternalWindow2D* a1, void* a2) { Native.NotPresent(a0); }
        /* MatrixAverager.cs:108 */ public static void MatrixAverager_ProcessMatrixDouble(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* MatrixAverager.cs:93 */ public static void MatrixAverager_ProcessMatrixInt(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* MatrixAverager.cs:77 */ public static void MatrixAverager_Reset(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0) { Native.NotPresent(a0); }
        /* MatrixAverager.cs:158 */ public static void MatrixAverager_set_averageMinimumValidPct(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0, float a1) { Native.NotPresent(a0); }
        /* MatrixAverager.cs:179 */ public static void MatrixAverager_set_ProcessNoDataValues(global::Ellalin.Metrology.Analysis.Core.MatrixAverager* a0, bool a1) { Native.NotPresent(a0); }
        /* MatrixOperator.cs:38 */ public static global::Ellalin.Metrology.Analysis.Core.Status* MatrixOperator_get_error(global::Ellalin.Metrology.Analysis.Core.MatrixOperator* a0) { return Native.StatusOf(a0); }
        /* MatrixOperator.cs:37 */ public static bool MatrixOperator_has_error(global::Ellalin.Metrology.Analysis.Core.MatrixOperator* a0) { return Module1.dod(Native.StatusOf(a0)); }
        /* MatrixOperator.cs:94 */ public static void MatrixOperator_Mask_double(global::Ellalin.Metrology.Analysis.Core.MatrixOperator* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2, bool a3) { Native.NotPresent(a0); }
        /* MatrixOperator.cs:74 */ public static void MatrixOperator_Mask_int(global::Ellalin.Metrology.Analysis.Core.MatrixOperator* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2, bool a3) { Native.NotPresent(a0); }
        /* MatrixOperator.cs:54 */ public static void MatrixOperator_XorValid_double(global::Ellalin.Metrology.Analysis.Core.MatrixOperator* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
        /* MatrixOperator.cs:36 */ public static void MatrixOperator_XorValid_int(global::Ellalin.Metrology.Analysis.Core.MatrixOperator* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2) { Native.NotPresent(a0); }
        /* MatrixSinCosAverager.cs:82 */ public static void MatrixSinCosAverager_Calculate(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0) { Native.NotPresent(a0); }
        /* MatrixSinCosAverager.cs:97 */ public static int MatrixSinCosAverager_get_AverageCount(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0) { Native.NotPresent(a0); return default; }
        /* MatrixSinCosAverager.cs:110 */ public static float MatrixSinCosAverager_get_averageMinimumValidPct(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0) { Native.NotPresent(a0); return default; }
        /* MatrixSinCosAverager.cs:37 */ public static global::Ellalin.Metrology.Analysis.Core.Status* MatrixSinCosAverager_get_error(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0) { return Native.StatusOf(a0); }
        /* MatrixSinCosAverager.cs:154 */ public static double MatrixSinCosAverager_get_OneCycle(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0) { Native.NotPresent(a0); return default; }
        /* MatrixSinCosAverager.cs:132 */ public static bool MatrixSinCosAverager_get_ProcessNoDataValues(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0) { Native.NotPresent(a0); return default; }
        /* MatrixSinCosAverager.cs:36 */ public static bool MatrixSinCosAverager_has_error(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0) { return Module1.dod(Native.StatusOf(a0)); }
        /* MatrixSinCosAverager.cs:35 */ public static void MatrixSinCosAverager_Initialize(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0, global::Ellalin.Metrology.Analysis.Core.InternalWindow2D* a1) { Native.NotPresent(a0); }
        /* MatrixSinCosAverager.cs:66 */ public static void MatrixSinCosAverager_ProcessMatrixDouble(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* MatrixSinCosAverager.cs:50 */ public static void MatrixSinCosAverager_Reset(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0) { Native.NotPresent(a0); }
        /* MatrixSinCosAverager.cs:115 */ public static void MatrixSinCosAverager_set_averageMinimumValidPct(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0, float a1) { Native.NotPresent(a0); }
        /* MatrixSinCosAverager.cs:163 */ public static void MatrixSinCosAverager_set_OneCycle(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0, double a1) { Native.NotPresent(a0); }
        /* MatrixSinCosAverager.cs:136 */ public static void MatrixSinCosAverager_set_ProcessNoDataValues(global::Ellalin.Metrology.Analysis.Core.MatrixSinCosAverager* a0, bool a1) { Native.NotPresent(a0); }
        /* MatrixSlicer.cs:46 */ public static global::Ellalin.Metrology.Analysis.Core.Status* MatrixSlicer_get_error(global::Ellalin.Metrology.Analysis.Core.MatrixSlicer* a0) { return Native.StatusOf(a0); }
        /* MatrixSlicer.cs:45 */ public static bool MatrixSlicer_has_error(global::Ellalin.Metrology.Analysis.Core.MatrixSlicer* a0) { return Module1.dod(Native.StatusOf(a0)); }
        /* MatrixSubSampler.cs:44 */ public static global::Ellalin.Metrology.Analysis.Core.Status* MatrixSubSampler_get_error(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0) { return Native.StatusOf(a0); }
        /* MatrixSubSampler.cs:102 */ public static float MatrixSubSampler_get_MinimumValidPct(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0) { Native.NotPresent(a0); return default; }
        /* MatrixSubSampler.cs:87 */ public static int MatrixSubSampler_get_Mode(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0) { Native.NotPresent(a0); return default; }
        /* MatrixSubSampler.cs:68 */ public static int MatrixSubSampler_get_SampleScale(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0) { Native.NotPresent(a0); return default; }
        /* MatrixSubSampler.cs:43 */ public static bool MatrixSubSampler_has_error(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0) { return Module1.dod(Native.StatusOf(a0)); }
        /* MatrixSubSampler.cs:56 */ public static void MatrixSubSampler_Sample_double(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a2) { Native.NotPresent(a0); }
        /* MatrixSubSampler.cs:42 */ public static void MatrixSubSampler_Sample_int(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a2) { Native.NotPresent(a0); }
        /* MatrixSubSampler.cs:107 */ public static void MatrixSubSampler_set_MinimumValidPct(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0, float a1) { Native.NotPresent(a0); }
        /* MatrixSubSampler.cs:91 */ public static void MatrixSubSampler_set_Mode(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0, global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler.SampleMode a1) { Native.NotPresent(a0); }
        /* MatrixSubSampler.cs:73 */ public static void MatrixSubSampler_set_SampleScale(global::Ellalin.Metrology.Analysis.Core.MatrixSubSampler* a0, int a1) { Native.NotPresent(a0); }
        /* RegionStatsProcesser.cs:347 */ public static void RegionStatsProcesser_CalculateDouble(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.RegionIdMatrix2D* a2, global::Ellalin.Metrology.Analysis.Core.RegionInfoArray* a3) { Native.NotPresent(a0); }
        /* RegionStatsProcesser.cs:321 */ public static void RegionStatsProcesser_CalculateDoubleVecInt(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.Status* a2, global::Ellalin.Metrology.Analysis.Core.Status* a3) { Native.NotPresent(a0); }
        /* RegionStatsProcesser.cs:299 */ public static void RegionStatsProcesser_CalculateInt(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.RegionIdMatrix2D* a2, global::Ellalin.Metrology.Analysis.Core.RegionInfoArray* a3) { Native.NotPresent(a0); }
        /* RegionStatsProcesser.cs:271 */ public static void RegionStatsProcesser_CalculateIntVecInt(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.Status* a2, global::Ellalin.Metrology.Analysis.Core.Status* a3) { Native.NotPresent(a0); }
        /* RegionStatsProcesser.cs:166 */ public static double RegionStatsProcesser_get_Average(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0) { Native.NotPresent(a0); return default; }
        /* RegionStatsProcesser.cs:157 */ public static int RegionStatsProcesser_get_Count(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0) { Native.NotPresent(a0); return default; }
        /* RegionStatsProcesser.cs:273 */ public static global::Ellalin.Metrology.Analysis.Core.Status* RegionStatsProcesser_get_error(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0) { return Native.StatusOf(a0); }
        /* RegionStatsProcesser.cs:216 */ public static int RegionStatsProcesser_get_NumberStats(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0) { Native.NotPresent(a0); return default; }
        /* RegionStatsProcesser.cs:184 */ public static double RegionStatsProcesser_get_Peak(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0) { Native.NotPresent(a0); return default; }
        /* RegionStatsProcesser.cs:227 */ public static global::Ellalin.Metrology.Analysis.Core.RegionStatsData* RegionStatsProcesser_get_Stats(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0, int a1) { Native.NotPresent(a0); return (global::Ellalin.Metrology.Analysis.Core.RegionStatsData*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.RegionStatsData)); }
        /* RegionStatsProcesser.cs:175 */ public static double RegionStatsProcesser_get_StdDev(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0) { Native.NotPresent(a0); return default; }
        /* RegionStatsProcesser.cs:193 */ public static double RegionStatsProcesser_get_Valley(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0) { Native.NotPresent(a0); return default; }
        /* RegionStatsProcesser.cs:272 */ public static bool RegionStatsProcesser_has_error(global::Ellalin.Metrology.Analysis.Core.RegionStatsProcesser* a0) { return Module1.dod(Native.StatusOf(a0)); }
        /* MatrixAverager.cs:42 */ public static global::Ellalin.Metrology.Analysis.Core.InternalWindow2D* ToInternalWindow2D(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0) { Native.NotPresent(a0); return (global::Ellalin.Metrology.Analysis.Core.InternalWindow2D*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.InternalWindow2D)); }
    }
    internal static unsafe partial class NativeUtil
    {
        /* Histogram2D.cs:33 */ public static global::System.Exception CreateException(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    }
    internal static unsafe partial class SubStatsMan
    {
        /* Calculation/PeakValley.cs:95 */ public static void clearStatus(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); }
        /* Calculation/RadCrv.cs:24 */ public static bool isError(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
        /* Calculation/PeakValley.cs:89 */ public static bool stat_isError(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
unsafe partial class CircleFitBase
{
    /* Calculation/CircleFitBase.cs:28 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ci_circle_fit_get_probleme(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0) { return Native.StatusOf(a0); }
    /* Calculation/CircleFitBase.cs:68 */ public static double ci_circle_fit_get_solution_r(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/CircleFitBase.cs:76 */ public static double ci_circle_fit_get_solution_x(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/CircleFitBase.cs:84 */ public static double ci_circle_fit_get_solution_y(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/CircleFitBase.cs:40 */ public static double ci_circle_fit_get_x0(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/CircleFitBase.cs:52 */ public static double ci_circle_fit_get_y0(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/CircleFitBase.cs:44 */ public static void ci_circle_fit_set_x0(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0, double a1) { Native.NotPresent(a0); }
    /* Calculation/CircleFitBase.cs:56 */ public static void ci_circle_fit_set_y0(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0, double a1) { Native.NotPresent(a0); }
    /* Calculation/CircleFitBase.cs:30 */ public static global::System.Exception interop_error_get_exception(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Calculation/CircleFitBase.cs:28 */ public static bool srz_has_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
unsafe partial class MaterialProbability
{
    /* Calculation/Texture/MaterialProbability.cs:75 */ public static void delete_material_probability(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:218 */ public static global::System.Exception interop_error_get_exception(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Calculation/Texture/MaterialProbability.cs:143 */ public static void material_proability_get_mp_curve(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:477 */ public static void material_probability_build_mp_tp_curve(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:182 */ public static void material_probability_calculate(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:213 */ public static void material_probability_calculate_p_c(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:270 */ public static void material_probability_calculate_p_c(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:435 */ public static void material_probability_get_asymptot(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a1, global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a2) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:216 */ public static global::Ellalin.Metrology.Analysis.Core.Status* material_probability_get_error(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { return Native.StatusOf(a0); }
    /* Calculation/Texture/MaterialProbability.cs:104 */ public static double material_probability_get_Hll(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:105 */ public static double material_probability_get_Hlv(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:104 */ public static double material_probability_get_Hul(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:105 */ public static double material_probability_get_Huv(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:157 */ public static void material_probability_get_mp_normalized(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:107 */ public static double material_probability_get_Rmq(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:106 */ public static double material_probability_get_Rpq(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:106 */ public static double material_probability_get_Rvq(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:120 */ public static int material_probability_get_size(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:102 */ public static double material_probability_get_Sll(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:103 */ public static double material_probability_get_Slv(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:341 */ public static double material_probability_get_smax(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:313 */ public static double material_probability_get_smin(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:107 */ public static double material_probability_get_Sp(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:354 */ public static double material_probability_get_sstep(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:102 */ public static double material_probability_get_Sul(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:103 */ public static double material_probability_get_Suv(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:330 */ public static double material_probability_get_tthreshold(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:444 */ public static double material_probability_get_uncertainty_Rpq(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:457 */ public static double material_probability_get_uncertainty_Rpq_rel(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:448 */ public static double material_probability_get_uncertainty_Rvq(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:452 */ public static double material_probability_get_uncertainty_Rvq_rel(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialProbability.cs:478 */ public static void material_probability_normilization(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:491 */ public static void material_probability_parameters_fixed_limits(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, double a1, double a2, double a3, double a4) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:126 */ public static void material_probability_set_size(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, int a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:180 */ public static void material_probability_set_smax(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, double a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:181 */ public static void material_probability_set_smin(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, double a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:179 */ public static void material_probability_set_sstep(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, double a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:334 */ public static void material_probability_set_tthreshold(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0, double a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialProbability.cs:40 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* new_material_probability(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); return a0; }
    /* Calculation/Texture/MaterialProbability.cs:216 */ public static bool srz_has_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
unsafe partial class SRz
{
    /* Calculation/Texture/SRz.cs:69 */ public static global::Ellalin.Metrology.Analysis.Interop.InteropErrorType interop_error_get_error_type(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SRz.cs:65 */ public static global::System.Exception interop_error_get_exception(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Calculation/Texture/SRz.cs:238 */ public static void srz_calculate_srz(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SRz* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/SRz.cs:280 */ public static void srz_calculate_srz(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SRz* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/SRz.cs:54 */ public static void srz_calculate_srzx(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SRz* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/SRz.cs:105 */ public static void srz_calculate_srzx(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SRz* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/SRz.cs:151 */ public static void srz_calculate_srzy(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SRz* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/SRz.cs:194 */ public static void srz_calculate_srzy(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SRz* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Texture/SRz.cs:78 */ public static void srz_clear_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/SRz.cs:57 */ public static global::Ellalin.Metrology.Analysis.Core.Status* srz_get_error(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SRz* a0) { return Native.StatusOf(a0); }
    /* Calculation/Texture/SRz.cs:57 */ public static bool srz_has_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
unsafe partial class SwedeHt
{
    /* Calculation/Texture/SwedeHt.cs:107 */ public static global::Ellalin.Metrology.Analysis.Interop.InteropErrorType interop_error_get_error_type(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SwedeHt.cs:103 */ public static global::System.Exception interop_error_get_exception(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Calculation/Texture/SwedeHt.cs:116 */ public static void srz_clear_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/SwedeHt.cs:99 */ public static bool srz_has_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    /* Calculation/Texture/SwedeHt.cs:234 */ public static double swedeht_calculate_d_matrix(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SwedeHt.cs:146 */ public static double swedeht_calculate_darray(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SwedeHt.cs:189 */ public static double swedeht_calculate_u_matrix(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SwedeHt.cs:95 */ public static double swedeht_calculate_vector(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SwedeHt.cs:99 */ public static global::Ellalin.Metrology.Analysis.Core.Status* swedeht_get_error(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0) { return Native.StatusOf(a0); }
    /* Calculation/Texture/SwedeHt.cs:77 */ public static int swedeht_get_npoints(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SwedeHt.cs:44 */ public static double swedeht_get_swedishht(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SwedeHt.cs:66 */ public static double swedeht_get_swedishht_hi_val(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/SwedeHt.cs:57 */ public static double swedeht_get_swedishht_lo_val(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.SwedeHt* a0) { Native.NotPresent(a0); return default; }
}
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
unsafe partial class TextureAspectRatio
{
    /* Calculation/Texture/TextureAspectRatio.cs:64 */ public static void delete_texture_aspect_ratio(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.TextureAspectRatio* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/TextureAspectRatio.cs:95 */ public static global::System.Exception interop_error_get_exception(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Calculation/Texture/TextureAspectRatio.cs:37 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.TextureAspectRatio* new_texture_aspect_ratio(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.TextureAspectRatio* a0) { Native.NotPresent(a0); return a0; }
    /* Calculation/Texture/TextureAspectRatio.cs:93 */ public static bool srz_has_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    /* Calculation/Texture/TextureAspectRatio.cs:91 */ public static void texture_aspect_ratio_calculate(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.TextureAspectRatio* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, double a2) { Native.NotPresent(a0); }
    /* Calculation/Texture/TextureAspectRatio.cs:93 */ public static global::Ellalin.Metrology.Analysis.Core.Status* texture_aspect_ratio_get_error(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.TextureAspectRatio* a0) { return Native.StatusOf(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation.WaterSegmentation
{
unsafe partial class Iso25178
{
    /* Calculation/WaterSegmentation/Iso25178.cs:75 */ public static void delete_iso25178(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.Iso25178* a0) { Native.NotPresent(a0); }
    /* Calculation/WaterSegmentation/Iso25178.cs:26 */ public static global::System.Exception interop_error_get_exception(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Calculation/WaterSegmentation/Iso25178.cs:24 */ public static global::Ellalin.Metrology.Analysis.Core.Status* iso25178_get_error(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.Iso25178* a0) { return Native.StatusOf(a0); }
    /* Calculation/WaterSegmentation/Iso25178.cs:44 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.Iso25178* new_iso25178(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.Iso25178* a0) { Native.NotPresent(a0); return a0; }
    /* Calculation/WaterSegmentation/Iso25178.cs:24 */ public static bool srz_has_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation.WaterSegmentation
{
unsafe partial class WatershedSegmentation
{
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:100 */ public static void waterseg_set_debug_output(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a1) { Native.NotPresent(a0); }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:84 */ public static void waterseg_set_region_image(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0, global::Ellalin.Metrology.Analysis.Core.RegionIdMatrix2D* a1) { Native.NotPresent(a0); }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:92 */ public static void waterseg_set_regions_info(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0, global::Ellalin.Metrology.Analysis.Core.RegionInfoArray* a1) { Native.NotPresent(a0); }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:47 */ public static int watershedsegmentation_get_calculation_method(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:35 */ public static int watershedsegmentation_get_max_grey_value(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:60 */ public static int watershedsegmentation_get_nr_of_regions(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:68 */ public static double watershedsegmentation_get_wolfpruning_percentage(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:52 */ public static void watershedsegmentation_set_calculation_method(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0, int a1) { Native.NotPresent(a0); }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:39 */ public static void watershedsegmentation_set_max_grey_value(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0, int a1) { Native.NotPresent(a0); }
    /* Calculation/WaterSegmentation/WatershedSegmentation.cs:72 */ public static void watershedsegmentation_set_wolfpruning_percentage(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WatershedSegmentation* a0, double a1) { Native.NotPresent(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation.WaterSegmentation
{
unsafe partial class WolfPruning
{
    /* Calculation/WaterSegmentation/WolfPruning.cs:20 */ public static double wolfpruning_get_percent_of_sz(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WolfPruning* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/WaterSegmentation/WolfPruning.cs:24 */ public static void wolfpruning_set_percent_of_sz(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.WolfPruning* a0, double a1) { Native.NotPresent(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Interop
{
static unsafe partial class MF_API
{
    public static unsafe partial class PV_STATS_API
    {
        /* Calculation/PeakValleyStats.cs:35 */ public static void copy_peakValleyStats(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValleyStats.cs:151 */ public static void ip_Point3DPeakValleyStatsCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValleyStats.cs:177 */ public static void ip_Point3DPeakValleyStatsCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValleyStats.cs:203 */ public static void ip_Point3DPeakValleyStatsCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValleyStats.cs:229 */ public static void ip_Point3DPeakValleyStatsCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValleyStats.cs:136 */ public static bool peakValleyStats_allowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:62 */ public static double peakValleyStats_mean(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:54 */ public static int peakValleyStats_npoints(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:70 */ public static double peakValleyStats_peak(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:82 */ public static int peakValleyStats_peakx(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:90 */ public static int peakValleyStats_peaky(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:125 */ public static double peakValleyStats_pv(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:43 */ public static void peakValleyStats_reset(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); }
        /* Calculation/PeakValleyStats.cs:140 */ public static void peakValleyStats_setAllowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0, bool a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValleyStats.cs:98 */ public static double peakValleyStats_valley(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:109 */ public static int peakValleyStats_valleyx(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:117 */ public static int peakValleyStats_valleyy(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValleyStats.cs:152 */ public static global::Ellalin.Metrology.Analysis.Core.Status* stats_statusMan(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* a0) { return Native.StatusOf(a0); }
    }
    public static unsafe partial class RADCRV_API
    {
        /* Calculation/RadCrv.cs:60 */ public static void ip_Point3DRadCrvCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.RadCrv* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
        /* Calculation/RadCrv.cs:68 */ public static void ip_Point3DRadCrvCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.RadCrv* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/RadCrv.cs:76 */ public static void ip_Point3DRadCrvCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.RadCrv* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/RadCrv.cs:37 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* rad_Wytm_radiusCurvature(global::Ellalin.Metrology.Analysis.Core.Calculation.RadCrv* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
        /* Calculation/RadCrv.cs:44 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* rad_Wytm_radiusCurvatureX(global::Ellalin.Metrology.Analysis.Core.Calculation.RadCrv* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
        /* Calculation/RadCrv.cs:51 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* rad_Wytm_radiusCurvatureY(global::Ellalin.Metrology.Analysis.Core.Calculation.RadCrv* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
        /* Calculation/RadCrv.cs:24 */ public static global::Ellalin.Metrology.Analysis.Core.Status* rad_Wytm_statusMan(global::Ellalin.Metrology.Analysis.Core.Calculation.RadCrv* a0) { return Native.StatusOf(a0); }
    }
    public static unsafe partial class RADIUS_API
    {
        /* Calculation/Radius.cs:36 */ public static void ip_Point3DRadiusCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.Radius* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/Radius.cs:44 */ public static void ip_Point3DRadiusCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.Radius* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/Radius.cs:23 */ public static int radius_getCB(global::Ellalin.Metrology.Analysis.Core.Calculation.Radius* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/Radius.cs:27 */ public static void radius_setCB(global::Ellalin.Metrology.Analysis.Core.Calculation.Radius* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Radius.CenterBehaviorType a1) { Native.NotPresent(a0); }
        /* Calculation/Radius.cs:37 */ public static global::Ellalin.Metrology.Analysis.Core.Status* stats_statusMan(global::Ellalin.Metrology.Analysis.Core.Calculation.Radius* a0) { return Native.StatusOf(a0); }
    }
    public static unsafe partial class SAG_API
    {
        /* Calculation/Sag.cs:65 */ public static void ip_Point3DCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.Sag* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/Sag.cs:102 */ public static void ip_Point3DCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.Sag* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/Sag.cs:27 */ public static int sag_getCenterBehavior(global::Ellalin.Metrology.Analysis.Core.Calculation.Sag* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/Sag.cs:41 */ public static double sag_sag(global::Ellalin.Metrology.Analysis.Core.Calculation.Sag* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/Sag.cs:31 */ public static void sag_setCenterBehavior(global::Ellalin.Metrology.Analysis.Core.Calculation.Sag* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Radius.CenterBehaviorType a1) { Native.NotPresent(a0); }
        /* Calculation/Sag.cs:66 */ public static global::Ellalin.Metrology.Analysis.Core.Status* sag_statusMan(global::Ellalin.Metrology.Analysis.Core.Calculation.Sag* a0) { return Native.StatusOf(a0); }
        /* Calculation/Sag.cs:48 */ public static double sag_x(global::Ellalin.Metrology.Analysis.Core.Calculation.Sag* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/Sag.cs:55 */ public static double sag_y(global::Ellalin.Metrology.Analysis.Core.Calculation.Sag* a0) { Native.NotPresent(a0); return default; }
    }
    public static unsafe partial class SUM_STATS_API
    {
        /* Calculation/SumStats.cs:28 */ public static void copy_sum_stats(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a1) { Native.NotPresent(a0); }
        /* Calculation/SumStats.cs:110 */ public static void ip_Point3DStatsCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
        /* Calculation/SumStats.cs:136 */ public static void ip_Point3DStatsCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
        /* Calculation/SumStats.cs:162 */ public static void ip_Point3DStatsCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SumStats.cs:188 */ public static void ip_Point3DStatsCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/SumStats.cs:111 */ public static global::Ellalin.Metrology.Analysis.Core.Status* stats_statusMan(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { return Native.StatusOf(a0); }
        /* Calculation/SumStats.cs:55 */ public static double sum_stats_avg(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/SumStats.cs:99 */ public static double sum_stats_kurtosis(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/SumStats.cs:47 */ public static int sum_stats_npoints(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/SumStats.cs:67 */ public static double sum_stats_ra(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/SumStats.cs:36 */ public static void sum_stats_reset(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { Native.NotPresent(a0); }
        /* Calculation/SumStats.cs:75 */ public static double sum_stats_rms(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/SumStats.cs:91 */ public static double sum_stats_skew(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/SumStats.cs:83 */ public static double sum_stats_stddev(global::Ellalin.Metrology.Analysis.Core.Calculation.SumStats* a0) { Native.NotPresent(a0); return default; }
    }
    public static unsafe partial class VALLEY_PEAK_API
    {
        /* Calculation/PeakValley.cs:80 */ public static void ip_Point3DPeakValleyCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValley.cs:105 */ public static void ip_Point3DPeakValleyCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValley.cs:132 */ public static void ip_Point3DPeakValleyCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValley.cs:158 */ public static void ip_Point3DPeakValleyCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValley.cs:65 */ public static bool peakValley_allowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValley.cs:30 */ public static int peakValley_npoints(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValley.cs:41 */ public static double peakValley_peak(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValley.cs:55 */ public static double peakValley_pv(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValley.cs:69 */ public static void peakValley_setAllowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0, bool a1) { Native.NotPresent(a0); }
        /* Calculation/PeakValley.cs:48 */ public static double peakValley_valley(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0) { Native.NotPresent(a0); return default; }
        /* Calculation/PeakValley.cs:81 */ public static global::Ellalin.Metrology.Analysis.Core.Status* stats_statusMan(global::Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* a0) { return Native.StatusOf(a0); }
    }
    public static unsafe partial class VOLUME_STATS_API
    {
        /* Calculation/VolumeStats.cs:23 */ public static void ip_Point3DVolumeCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.VolumeStats* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, double a2) { Native.NotPresent(a0); }
        /* Calculation/VolumeStats.cs:34 */ public static void ip_Point3DVolumeCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.VolumeStats* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, double a2) { Native.NotPresent(a0); }
        /* Calculation/VolumeStats.cs:45 */ public static void ip_Point3DVolumeCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.VolumeStats* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/VolumeStats.cs:53 */ public static void ip_Point3DVolumeCalc(global::Ellalin.Metrology.Analysis.Core.Calculation.VolumeStats* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
        /* Calculation/VolumeStats.cs:24 */ public static global::Ellalin.Metrology.Analysis.Core.Status* stats_statusMan(global::Ellalin.Metrology.Analysis.Core.Calculation.VolumeStats* a0) { return Native.StatusOf(a0); }
    }
}
}
namespace Ellalin.Metrology.Analysis.Interop
{
static unsafe partial class NativeMethods
{
    /* ArrayFitBase.cs:233 */ public static bool AnalysisException_NotSuccess(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    /* ArrayFitBase.cs:357 */ public static void ArrayFitBase_addArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:366 */ public static void ArrayFitBase_addArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:93 */ public static int ArrayFitBase_clipCount_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:170 */ public static bool ArrayFitBase_clipHigh_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:175 */ public static void ArrayFitBase_clipHigh_set(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, bool a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:156 */ public static bool ArrayFitBase_clipLow_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:161 */ public static void ArrayFitBase_clipLow_set(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, bool a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:129 */ public static double ArrayFitBase_clipSigma_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:133 */ public static void ArrayFitBase_clipSigma_set(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, double a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:233 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ArrayFitBase_exception_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { return Native.StatusOf(a0); }
    /* ArrayFitBase.cs:246 */ public static void ArrayFitBase_fitArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:270 */ public static void ArrayFitBase_fitArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:293 */ public static void ArrayFitBase_fitRemoveArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:312 */ public static void ArrayFitBase_fitRemoveArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:378 */ public static void ArrayFitBase_generateArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:387 */ public static void ArrayFitBase_generateArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:111 */ public static bool ArrayFitBase_maskData_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:117 */ public static void ArrayFitBase_maskData_set(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, bool a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:217 */ public static int ArrayFitBase_maxNumIterations_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:221 */ public static void ArrayFitBase_maxNumIterations_set(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, int a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:335 */ public static void ArrayFitBase_removeArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:344 */ public static void ArrayFitBase_removeArray(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:101 */ public static double ArrayFitBase_Rms_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:201 */ public static int ArrayFitBase_sampleSize_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:205 */ public static void ArrayFitBase_sampleSize_set(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, int a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:232 */ public static void ArrayFitBase_setFitRange(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, int a1, int a2) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:142 */ public static bool ArrayFitBase_useSigmaClip_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:147 */ public static void ArrayFitBase_useSigmaClip_set(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, bool a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:188 */ public static bool ArrayFitBase_useSubsampling_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return default; }
    /* ArrayFitBase.cs:193 */ public static void ArrayFitBase_useSubsampling_set(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0, bool a1) { Native.NotPresent(a0); }
    /* ArrayFitBase.cs:42 */ public static global::Ellalin.Metrology.Analysis.Core.UnitManager* ArrayFitBase_X_unitManager_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return (global::Ellalin.Metrology.Analysis.Core.UnitManager*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitManager)); }
    /* ArrayFitBase.cs:43 */ public static global::Ellalin.Metrology.Analysis.Core.UnitManager* ArrayFitBase_Z_Unit_Manager_get(global::Ellalin.Metrology.Analysis.Core.ArrayFitBase* a0) { Native.NotPresent(a0); return (global::Ellalin.Metrology.Analysis.Core.UnitManager*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitManager)); }
    /* Fitting/Interop.Fitting.Zernike.cs:469 */ public static void CalculateCircle(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:486 */ public static void CalculateCircle(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:503 */ public static void CalculateCircle(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* UnmanagedMemoryMonitor.cs:19 */ public static void CheckUnmanagedMemory() { Native.NotPresent(); }
    /* Fitting/Interop.Fitting.Zernike.cs:646 */ public static void CopyFringeFitter(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter* a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:805 */ public static void CopyStandardFitter(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a1) { Native.NotPresent(a0); }
    /* Filtering/ArrayFilterBase.cs:43 */ public static global::System.Exception CreateError(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Filling/Module1.cs:52 */ public static global::System.Exception CreateException(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* RegionFinderConnected.cs:32 */ public static global::System.Exception CreateFinderException(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* HistogramPeakFinder.cs:14 */ public static global::System.Exception CreateFromErrorState(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Filling/Module1.cs:822 */ public static void CycleRemoverCalculate(global::Ellalin.Metrology.Analysis.Core.ArrayCycleRemover* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:823 */ public static global::Ellalin.Metrology.Analysis.Core.Status* CycleRemoverGetStatus(global::Ellalin.Metrology.Analysis.Core.ArrayCycleRemover* a0) { return Native.StatusOf(a0); }
    /* Filling/Module1.cs:243 */ public static void delete(void* a0) { Native.NotPresent(a0); }
    /* Storage/AcquisitionSaveParameters.cs:48 */ public static void Delete(void* a0) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:517 */ public static void DerivativeCalculate(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:529 */ public static void DerivativeCalculate(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:538 */ public static void DerivativeCalculate(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:550 */ public static void DerivativeCalculate(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:477 */ public static void DerivativeCalculateMag(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:486 */ public static void DerivativeCalculateMag(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:495 */ public static void DerivativeCalculateMag(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:504 */ public static void DerivativeCalculateMag(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:396 */ public static void DerivativeCalculateX(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:408 */ public static void DerivativeCalculateX(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:417 */ public static void DerivativeCalculateX(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:426 */ public static void DerivativeCalculateX(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:438 */ public static void DerivativeCalculateY(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:447 */ public static void DerivativeCalculateY(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:456 */ public static void DerivativeCalculateY(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:465 */ public static void DerivativeCalculateY(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:384 */ public static bool DerivativeGetIncludeEdges(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:369 */ public static int DerivativeGetKernelSize(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:375 */ public static global::Ellalin.Metrology.Analysis.Core.Status* DerivativeGetStatus(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0) { return Native.StatusOf(a0); }
    /* Filling/Module1.cs:363 */ public static int DerivativeGetType(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:386 */ public static void DerivativeSetIncludeEdges(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, bool a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:374 */ public static void DerivativeSetKernelSize(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, int a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:364 */ public static void DerivativeSetType(global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* a0, global::Ellalin.Metrology.Analysis.Core.Differentiation.Derivative.DerivativeType a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:79 */ public static global::Ellalin.Metrology.Analysis.Core.Status* DifferentialFillerGetStatus(global::Ellalin.Metrology.Analysis.Core.Filling.DifferentialFiller* a0) { return Native.StatusOf(a0); }
    /* Filling/Module1.cs:302 */ public static global::Ellalin.Metrology.Analysis.Core.Status* EdgeSizeRemoverGetStatus(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0) { return Native.StatusOf(a0); }
    /* Filling/Module1.cs:301 */ public static void EdgeSizeRemoverRemoveRegions(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:314 */ public static void EdgeSizeRemoverRemoveRegions(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:326 */ public static void EdgeSizeRemoverRemoveRegions(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:335 */ public static void EdgeSizeRemoverRemoveRegions(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:282 */ public static void EdgeSizeRemoverSetMaximumRegionSize(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0, double a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:277 */ public static void EdgeSizeRemoverSetMinimumRegionSize(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0, double a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:287 */ public static void EdgeSizeRemoverSetRemoveEdgeRegion(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0, bool a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:292 */ public static void EdgeSizeRemoverSetRemoveEdgeRegionSize(global::Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* a0, double a1) { Native.NotPresent(a0); }
    /* HistogramPeakFinder.cs:11 */ public static bool ellalin_error_state_check_error(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    /* HistogramPeakFinder.cs:12 */ public static global::Ellalin.Metrology.Analysis.Core.Status* EllalinErrorState(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { return Native.StatusOf(a0); }
    /* Filling/Module1.cs:719 */ public static void ExtrapolatorExtrapolate(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:731 */ public static void ExtrapolatorExtrapolate(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:743 */ public static void ExtrapolatorExtrapolate(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:755 */ public static void ExtrapolatorExtrapolate(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:709 */ public static int ExtrapolatorGetEdgeType(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:699 */ public static int ExtrapolatorGetSize(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:720 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ExtrapolatorGetStatus(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0) { return Native.StatusOf(a0); }
    /* Filling/Module1.cs:710 */ public static void ExtrapolatorSetEdgeType(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0, global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase.ExtrapolationEdge a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:700 */ public static void ExtrapolatorSetSize(global::Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* a0, int a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:123 */ public static int Fft1DGetDataSize(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:128 */ public static int Fft1DGetDataStart(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:133 */ public static int Fft1DGetSize(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:181 */ public static double* Fft1DImag(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, int a1) { Native.NotPresent(a0); return (double*)Native.Alloc(sizeof(double)); }
    /* Filling/Module1.cs:146 */ public static bool Fft1DIsFullSpectrum(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:141 */ public static bool Fft1DIsRealOnly(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:205 */ public static double Fft1DMagSquared(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, int a1) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:210 */ public static double Fft1DPhase(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, int a1) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:164 */ public static double* Fft1DReal(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, int a1) { Native.NotPresent(a0); return (double*)Native.Alloc(sizeof(double)); }
    /* Filling/Module1.cs:196 */ public static double* Fft1DRealOnly(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, int a1) { Native.NotPresent(a0); return (double*)Native.Alloc(sizeof(double)); }
    /* Filling/Module1.cs:105 */ public static void Fft1DSetSize(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, int a1, bool a2, bool a3) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:114 */ public static void Fft1DSetSize(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, int a1, bool a2) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:136 */ public static void Fft1DSetSize(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, int a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:154 */ public static void Fft1DTransform(global::Ellalin.Metrology.Analysis.Core.Fft1D* a0, bool a1) { Native.NotPresent(a0); }
    /* Filtering/ArrayFilterBase.cs:36 */ public static void Filter(global::Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* MatrixFlipper.cs:32 */ public static void fnSysFlipMatX(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0) { Native.NotPresent(a0); }
    /* MatrixFlipper.cs:54 */ public static void fnSysFlipMatX(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0) { Native.NotPresent(a0); }
    /* MatrixFlipper.cs:96 */ public static void fnSysFlipMatXY(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0) { Native.NotPresent(a0); }
    /* MatrixFlipper.cs:118 */ public static void fnSysFlipMatXY(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0) { Native.NotPresent(a0); }
    /* MatrixFlipper.cs:64 */ public static void fnSysFlipMatY(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0) { Native.NotPresent(a0); }
    /* MatrixFlipper.cs:74 */ public static void fnSysFlipMatY(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0) { Native.NotPresent(a0); }
    /* Rotator.cs:37 */ public static void fnSysRotation(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, double a2, double a3, double a4) { Native.NotPresent(a0); }
    /* Rotator.cs:64 */ public static void fnSysRotation(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, double a2, double a3, double a4) { Native.NotPresent(a0); }
    /* Fitting/GaussianFitter.cs:68 */ public static double GaussianGetScale(global::Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/GaussianFitter.cs:52 */ public static double GaussianGetSigma(global::Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/GaussianFitter.cs:20 */ public static double GaussianGetX0(global::Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/GaussianFitter.cs:36 */ public static double GaussianGetY0(global::Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/GaussianFitter.cs:74 */ public static void GaussianSetScale(global::Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Fitting/GaussianFitter.cs:58 */ public static void GaussianSetSigma(global::Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Fitting/GaussianFitter.cs:26 */ public static void GaussianSetX0(global::Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Fitting/GaussianFitter.cs:42 */ public static void GaussianSetY0(global::Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:588 */ public static bool GetAllowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:558 */ public static bool GetAutoCircle(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:529 */ public static int GetAutoCircleScheme(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/NonLinearFitter.cs:35 */ public static bool GetAutoFit(global::Ellalin.Metrology.Analysis.Core.Fitting.NonLinearFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:79 */ public static double GetCoefficient(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:114 */ public static double GetCoefficient(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:906 */ public static int GetCoefIndex(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0, int a1, int a2, int a3) { Native.NotPresent(a0); return default; }
    /* Fitting/ConeFitter.cs:92 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetConeAlpha(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Fitting/ConeFitter.cs:108 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetConeBeta(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Fitting/ConeFitter.cs:124 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetConeGamma(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Fitting/ConeFitter.cs:25 */ public static bool GetConeUseFixedAngle(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/ConeFitter.cs:44 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetConeX(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Fitting/ConeFitter.cs:60 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetConeY(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Fitting/ConeFitter.cs:76 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetConeZ(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Storage/DataFilerFactory.cs:13 */ public static double GetDefaultWavelength() { Native.NotPresent(); return default; }
    /* ArrayFitBase.cs:235 */ public static global::System.Exception GetException(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Storage/DataFilerFactory.cs:17 */ public static global::Ellalin.Metrology.Analysis.Core.Storage.DataFiler* GetFiler() { Native.NotPresent(); return (global::Ellalin.Metrology.Analysis.Core.Storage.DataFiler*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.Storage.DataFiler)); }
    /* ArrayPolyFitter.cs:84 */ public static double GetFitCount(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:345 */ public static int GetFitCount(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:889 */ public static int GetFitM(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:838 */ public static int GetFitN(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:856 */ public static int GetFitN(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0, int a1) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:874 */ public static int GetFitN(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:681 */ public static int GetFitOrder(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:726 */ public static global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter.FitOrderType GetFitOrder(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter* a0, int a1) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:745 */ public static int GetFringeNumberTerms(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter.FitOrderType a1) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:946 */ public static int GetMIndex(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:966 */ public static int GetNIndex(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
    /* Fitting/NonLinearFitter.cs:27 */ public static double GetNonLinearFitCount(global::Ellalin.Metrology.Analysis.Core.Fitting.NonLinearFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:321 */ public static int GetNormalization(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:206 */ public static double GetNormalizationFactor(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:225 */ public static double GetNormalizationFactor(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1) { Native.NotPresent(a0); return default; }
    /* ArrayPolyFitter.cs:121 */ public static double GetOffsetCoef(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:285 */ public static int GetOrientation(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:167 */ public static double GetPartialRms(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:186 */ public static double GetPartialRms(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:360 */ public static double GetRadius(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* ArrayPolyFitter.cs:135 */ public static double GetRefX(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:244 */ public static double GetRefX(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:259 */ public static double GetRefY(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:147 */ public static double GetRmsNormalization(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:986 */ public static double GetRmsNormalization(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
    /* Fitting/SphereFitter.cs:24 */ public static bool GetSphereUseFixedRadius(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/SphereFitter.cs:43 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetSphereX(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Fitting/SphereFitter.cs:59 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetSphereY(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Fitting/SphereFitter.cs:75 */ public static global::Ellalin.Metrology.Analysis.Core.UnitNumber* GetSphereZ(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0) { Native.NotPresent(a0); throw Module1.cuw(Native.StatusOf(a0)); }
    /* Fitting/Interop.Fitting.Zernike.cs:926 */ public static int GetStandardNumberTerms(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0, int a1, int a2) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:34 */ public static global::Ellalin.Metrology.Analysis.Core.Status* GetStatus(global::Ellalin.Metrology.Analysis.Core.FitBase* a0) { return Native.StatusOf(a0); }
    /* ArrayPolyFitter.cs:54 */ public static int GetSurfType(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0) { Native.NotPresent(a0); return default; }
    /* ArrayPolyFitter.cs:107 */ public static double GetX2Coef(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0) { Native.NotPresent(a0); return default; }
    /* ArrayPolyFitter.cs:93 */ public static double GetXCoef(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:417 */ public static double GetZoneID(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Fitting/Interop.Fitting.Zernike.cs:388 */ public static double GetZoneOD(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0) { Native.NotPresent(a0); return default; }
    /* Filtering/ArrayFilterBase.cs:39 */ public static bool HasError(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    /* IntPoint2D.cs:25 */ public static void InitCoreIntPoint2D(global::Ellalin.Metrology.Analysis.Core.IntPoint2D* a0, int a1, int a2) { Native.NotPresent(a0); }
    /* Point2D.cs:54 */ public static void InitCorePoint2D(global::Ellalin.Metrology.Analysis.Core.Point2D* a0, double a1, double a2) { Native.NotPresent(a0); }
    /* UnitConverters/AngularAccelerationConverter.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularAccelerationConverter* IntfConvAngularAccelerationCreate(global::Ellalin.Metrology.Analysis.Interop.VerticalScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularAccelerationConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularAccelerationConverter)); }
    /* UnitConverters/AngularFrequencyConverter.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularFrequencyConverter* IntfConvAngularFrequencyCreate(global::Ellalin.Metrology.Analysis.Interop.VerticalScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularFrequencyConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularFrequencyConverter)); }
    /* UnitConverters/AngularJerkConverter.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularJerkConverter* IntfConvAngularJerkCreate(global::Ellalin.Metrology.Analysis.Interop.VerticalScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularJerkConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularJerkConverter)); }
    /* UnitConverters/AngularVelocityConverter.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularVelocityConverter* IntfConvAngularVelocityCreate(global::Ellalin.Metrology.Analysis.Interop.VerticalScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularVelocityConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.AngularVelocityConverter)); }
    /* UnitConverters/AreaConverter.cs:37 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.AreaConverter* IntfConvAreaCreate(global::Ellalin.Metrology.Analysis.Interop.LateralScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.AreaConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.AreaConverter)); }
    /* UnitConverters/LateralFrequencyConverter.cs:39 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.LateralFrequencyConverter* IntfConvLateralFrequencyCreate(global::Ellalin.Metrology.Analysis.Interop.LateralScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.LateralFrequencyConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.LateralFrequencyConverter)); }
    /* UnitConverters/LateralFrequencyConverter.cs:51 */ public static double IntfConvLateralFrequencyGetLateralRes(global::Ellalin.Metrology.Analysis.Core.UnitConverters.LateralFrequencyConverter* a0) { Native.NotPresent(a0); return default; }
    /* UnitConverters/LateralFrequencyConverter.cs:70 */ public static bool IntfConvLateralFrequencyisLateralResValid(global::Ellalin.Metrology.Analysis.Core.UnitConverters.LateralFrequencyConverter* a0) { Native.NotPresent(a0); return default; }
    /* UnitConverters/LateralFrequencyConverter.cs:58 */ public static void IntfConvLateralFrequencySetLateralRes(global::Ellalin.Metrology.Analysis.Core.UnitConverters.LateralFrequencyConverter* a0, double a1) { Native.NotPresent(a0); }
    /* UnitConverters/PowerDensity2DConverter.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.PowerDensity2DConverter* IntfConvPowerDensity2DCreate(global::Ellalin.Metrology.Analysis.Interop.VerticalScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.PowerDensity2DConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.PowerDensity2DConverter)); }
    /* UnitConverters/PowerDensityConverter.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.PowerDensityConverter* IntfConvPowerDensityCreate(global::Ellalin.Metrology.Analysis.Interop.VerticalScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.PowerDensityConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.PowerDensityConverter)); }
    /* UnitConverters/SlopeConverter.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.UnitConverters.SlopeConverter* IntfConvSlopeCreate(global::Ellalin.Metrology.Analysis.Interop.VerticalScanningLogic a0, global::Ellalin.Metrology.Analysis.Core.ManagerRecord* a1) { Native.NotPresent(a1); return (global::Ellalin.Metrology.Analysis.Core.UnitConverters.SlopeConverter*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.UnitConverters.SlopeConverter)); }
    /* UnitConverters/SlopeConverter.cs:44 */ public static double IntfConvSlopeGetIntfScaleFactor(global::Ellalin.Metrology.Analysis.Core.UnitConverters.SlopeConverter* a0) { Native.NotPresent(a0); return default; }
    /* UnitConverters/SlopeConverter.cs:57 */ public static double IntfConvSlopeGetObliquityFactor(global::Ellalin.Metrology.Analysis.Core.UnitConverters.SlopeConverter* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:50 */ public static bool IsError(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    /* RegionFinderConnected.cs:31 */ public static bool IsFinderException(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    /* Filtering/ArrayFilterBase.cs:39 */ public static global::Ellalin.Metrology.Analysis.Core.Status* LastError(global::Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase* a0) { return Native.StatusOf(a0); }
    /* UnmanagedMemoryMonitor.cs:32 */ public static int Mark() { Native.NotPresent(); return default; }
    /* ArrayPolyFitter.cs:60 */ public static bool NotifyError(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0) { return Module1.dod(Native.StatusOf(a0)); }
    /* Fitting/CylinderFitter.cs:12 */ public static bool NotifyError(global::Ellalin.Metrology.Analysis.Core.Fitting.CylinderFitter* a0) { return Module1.dod(Native.StatusOf(a0)); }
    /* Fitting/ConeFitter.cs:138 */ public static bool NotifyError(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { return Module1.dod(Native.StatusOf(a0)); }
    /* PeakLocationFilter.cs:23 */ public static double peak_location_filter_get_maximum_location(global::Ellalin.Metrology.Analysis.Core.PeakLocationFilter* a0) { Native.NotPresent(a0); return default; }
    /* PeakLocationFilter.cs:10 */ public static double peak_location_filter_get_minimum_location(global::Ellalin.Metrology.Analysis.Core.PeakLocationFilter* a0) { Native.NotPresent(a0); return default; }
    /* PeakLocationFilter.cs:27 */ public static void peak_location_filter_set_maximum_location(global::Ellalin.Metrology.Analysis.Core.PeakLocationFilter* a0, double a1) { Native.NotPresent(a0); }
    /* PeakLocationFilter.cs:14 */ public static void peak_location_filter_set_minimum_location(global::Ellalin.Metrology.Analysis.Core.PeakLocationFilter* a0, double a1) { Native.NotPresent(a0); }
    /* PeakValueFilter.cs:10 */ public static double peak_value_filter_get_minimum_value(global::Ellalin.Metrology.Analysis.Core.PeakValueFilter* a0) { Native.NotPresent(a0); return default; }
    /* PeakValueFilter.cs:14 */ public static void peak_value_filter_set_minimum_value(global::Ellalin.Metrology.Analysis.Core.PeakValueFilter* a0, double a1) { Native.NotPresent(a0); }
    /* NShear/RIRadii.cs:22 */ public static double RadiiCenterX(global::Ellalin.Metrology.Analysis.Core.NShear.RiRadii* a0) { Native.NotPresent(a0); return default; }
    /* NShear/RIRadii.cs:33 */ public static double RadiiCenterY(global::Ellalin.Metrology.Analysis.Core.NShear.RiRadii* a0) { Native.NotPresent(a0); return default; }
    /* RegionFinderConnected.cs:31 */ public static global::Ellalin.Metrology.Analysis.Core.Status* RegionFinder_getFinderExceptionState(global::Ellalin.Metrology.Analysis.Core.RegionFinder* a0) { return Native.StatusOf(a0); }
    /* RegionFinderConnected.cs:30 */ public static void RegionFinder_setMatrix(global::Ellalin.Metrology.Analysis.Core.RegionFinderConnected* a0, global::Ellalin.Metrology.Analysis.Core.Status* a1) { Native.NotPresent(a0); }
    /* Segmenter.cs:72 */ public static void RegionFinder_setMatrix(global::Ellalin.Metrology.Analysis.Core.Segmenter* a0, global::Ellalin.Metrology.Analysis.Core.Status* a1) { Native.NotPresent(a0); }
    /* RegionFinderConnected.cs:54 */ public static int RegionFinderConnected_getRegionType(global::Ellalin.Metrology.Analysis.Core.RegionFinderConnected* a0) { Native.NotPresent(a0); return default; }
    /* RegionFinderConnected.cs:61 */ public static void RegionFinderConnected_setRegionType(global::Ellalin.Metrology.Analysis.Core.RegionFinderConnected* a0, global::Ellalin.Metrology.Analysis.Core.RegionFinderConnected.RegionTypeType a1) { Native.NotPresent(a0); }
    /* RegionIdSet.cs:55 */ public static int RegionIdSet_getNumberRegions(global::Ellalin.Metrology.Analysis.Core.RegionIdSet* a0) { Native.NotPresent(a0); return default; }
    /* RegionIdSet.cs:130 */ public static global::Ellalin.Metrology.Analysis.Core.RegionInfoArray* RegionIdSet_getRegionArray(global::Ellalin.Metrology.Analysis.Core.RegionIdSet* a0) { Native.NotPresent(a0); return (global::Ellalin.Metrology.Analysis.Core.RegionInfoArray*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.RegionInfoArray)); }
    /* Segmenter.cs:62 */ public static void Segmenter_deleteRegionNumber(global::Ellalin.Metrology.Analysis.Core.Segmenter* a0, int a1) { Native.NotPresent(a0); }
    /* Segmenter.cs:31 */ public static int Segmenter_getNumberCutPoints(global::Ellalin.Metrology.Analysis.Core.Segmenter* a0) { Native.NotPresent(a0); return default; }
    /* Segmenter.cs:47 */ public static int Segmenter_getRegionNumber(global::Ellalin.Metrology.Analysis.Core.Segmenter* a0, int a1) { Native.NotPresent(a0); return default; }
    /* Segmenter.cs:22 */ public static void Segmenter_setCutPoints(global::Ellalin.Metrology.Analysis.Core.Segmenter* a0, global::Ellalin.Metrology.Analysis.Core.Status* a1) { Native.NotPresent(a0); }
    /* Segmenter.cs:54 */ public static void Segmenter_setRegionNumber(global::Ellalin.Metrology.Analysis.Core.Segmenter* a0, int a1, int a2) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:598 */ public static void SetAllowMultipleThreads(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, bool a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:568 */ public static void SetAutoCircle(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, bool a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:538 */ public static void SetAutoCircleScheme(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter.AutoCircleSchemeType a1) { Native.NotPresent(a0); }
    /* Fitting/NonLinearFitter.cs:40 */ public static void SetAutoFit(global::Ellalin.Metrology.Analysis.Core.Fitting.NonLinearFitter* a0, bool a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:455 */ public static void SetCircle(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, double a1, double a2, double a3) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:93 */ public static void SetCoefficient(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1, int a2, double a3) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:128 */ public static void SetCoefficient(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, int a1, double a2) { Native.NotPresent(a0); }
    /* Fitting/ConeFitter.cs:98 */ public static void SetConeAlpha(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Fitting/ConeFitter.cs:114 */ public static void SetConeBeta(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Fitting/ConeFitter.cs:130 */ public static void SetConeGamma(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Fitting/ConeFitter.cs:31 */ public static void SetConeUseFixedAngle(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0, bool a1) { Native.NotPresent(a0); }
    /* Fitting/ConeFitter.cs:50 */ public static void SetConeX(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Fitting/ConeFitter.cs:66 */ public static void SetConeY(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Fitting/ConeFitter.cs:82 */ public static void SetConeZ(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionSaveParameters.cs:177 */ public static void SetContrast(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionSaveParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionReadParameters.cs:189 */ public static void SetContrast(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionReadParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionSaveParameters.cs:268 */ public static void SetDataContext(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionSaveParameters* a0, global::Ellalin.Metrology.Analysis.Core.DataContext* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionReadParameters.cs:337 */ public static void SetDataContext(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionReadParameters* a0, global::Ellalin.Metrology.Analysis.Core.DataContext* a1) { Native.NotPresent(a0); }
    /* Storage/DataFilerFactory.cs:14 */ public static void SetDefaultWavelength(double a0) { Native.NotPresent(); }
    /* Storage/AcquisitionSaveParameters.cs:237 */ public static void SetDispersionRegion(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionSaveParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionReadParameters.cs:249 */ public static void SetDispersionRegion(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionReadParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:819 */ public static void SetFitNM(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter* a0, int a1, int a2) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:690 */ public static void SetFitOrder(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter.FitOrderType a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionSaveParameters.cs:113 */ public static void SetFrameBuffer(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionSaveParameters* a0, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionReadParameters.cs:125 */ public static void SetFrameBuffer(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionReadParameters* a0, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionSaveParameters.cs:207 */ public static void SetMask(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionSaveParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionReadParameters.cs:219 */ public static void SetMask(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionReadParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionReadParameters.cs:275 */ public static void SetMinimumElementRes(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionReadParameters* a0, global::Ellalin.Metrology.Analysis.Core.ElementRes a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:330 */ public static void SetNormalization(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter.NormalizationType a1) { Native.NotPresent(a0); }
    /* ArrayPolyFitter.cs:126 */ public static void SetOffsetCoef(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:708 */ public static void SetOrderAndRecalculate(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter.FitOrderType a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:294 */ public static void SetOrientation(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter.OrientationType a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionSaveParameters.cs:147 */ public static void SetPeakFrame(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionSaveParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionReadParameters.cs:159 */ public static void SetPeakFrame(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionReadParameters* a0, global::Ellalin.Metrology.Analysis.Core.IntMatrix2D* a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:369 */ public static void SetRadius(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, double a1) { Native.NotPresent(a0); }
    /* ArrayPolyFitter.cs:71 */ public static void SetReferencePoint(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Fitting/SphereFitter.cs:91 */ public static void SetSphereR(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Fitting/SphereFitter.cs:30 */ public static void SetSphereUseFixedRadius(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0, bool a1) { Native.NotPresent(a0); }
    /* Fitting/SphereFitter.cs:49 */ public static void SetSphereX(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Fitting/SphereFitter.cs:65 */ public static void SetSphereY(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* Fitting/SphereFitter.cs:81 */ public static void SetSphereZ(global::Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter* a0, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a1) { Native.NotPresent(a0); }
    /* ArrayPolyFitter.cs:59 */ public static void SetSurfType(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0, global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter.SurfType a1) { Native.NotPresent(a0); }
    /* Storage/AcquisitionReadParameters.cs:306 */ public static void SetWindow(global::Ellalin.Metrology.Analysis.Core.Storage.AcquisitionReadParameters* a0, global::Ellalin.Metrology.Analysis.Core.Window2D* a1) { Native.NotPresent(a0); }
    /* ArrayPolyFitter.cs:112 */ public static void SetX2Coef(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0, double a1) { Native.NotPresent(a0); }
    /* ArrayPolyFitter.cs:98 */ public static void SetXCoef(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:426 */ public static void SetZoneID(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Fitting/Interop.Fitting.Zernike.cs:397 */ public static void SetZoneOD(global::Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter* a0, double a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:50 */ public static global::Ellalin.Metrology.Analysis.Core.Status* StapleFillerGetStatus(global::Ellalin.Metrology.Analysis.Core.Filling.StapleFiller* a0) { return Native.StatusOf(a0); }
    /* ArrayPolyFitter.cs:61 */ public static global::System.Exception ThrowLastException(global::Ellalin.Metrology.Analysis.Core.ArrayPolyFitter* a0) { return Native.Exception(); }
    /* Fitting/CylinderFitter.cs:13 */ public static global::System.Exception ThrowLastException(global::Ellalin.Metrology.Analysis.Core.Fitting.CylinderFitter* a0) { return Native.Exception(); }
    /* Fitting/ConeFitter.cs:139 */ public static global::System.Exception ThrowLastException(global::Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter* a0) { return Native.Exception(); }
    /* Segmenter.cs:22 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ToNativeArray(global::Ellalin.Metrology.Analysis.Core.DoubleArray* a0) { return Native.StatusOf(a0); }
    /* UnmanagedMemoryMonitor.cs:45 */ public static long TotalMemoryAllocated() { Native.NotPresent(); return default; }
    /* RegionFinderConnected.cs:30 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ToWindow2D(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0) { return Native.StatusOf(a0); }
    /* RegionFinderConnected.cs:42 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ToWindow2D(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0) { return Native.StatusOf(a0); }
    /* Filling/Module1.cs:600 */ public static int TrimmerGetMode(global::Ellalin.Metrology.Analysis.Core.Trimmer* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:609 */ public static int TrimmerGetSize(global::Ellalin.Metrology.Analysis.Core.Trimmer* a0) { Native.NotPresent(a0); return default; }
    /* Filling/Module1.cs:619 */ public static global::Ellalin.Metrology.Analysis.Core.Status* TrimmerGetStatus(global::Ellalin.Metrology.Analysis.Core.Trimmer* a0) { return Native.StatusOf(a0); }
    /* Filling/Module1.cs:601 */ public static void TrimmerSetMode(global::Ellalin.Metrology.Analysis.Core.Trimmer* a0, global::Ellalin.Metrology.Analysis.Core.Trimmer.TrimMode a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:610 */ public static void TrimmerSetSize(global::Ellalin.Metrology.Analysis.Core.Trimmer* a0, int a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:618 */ public static void TrimmerTrim(global::Ellalin.Metrology.Analysis.Core.Trimmer* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Filling/Module1.cs:627 */ public static void TrimmerTrim(global::Ellalin.Metrology.Analysis.Core.Trimmer* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
}
}
namespace Ellalin.Metrology.Analysis.Interop
{
static unsafe partial class StandardInterop
{
    /* FitBase.cs:609 */ public static void FitBaseAddMatrix(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* FitBase.cs:627 */ public static void FitBaseAddMatrix(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* FitBase.cs:646 */ public static void FitBaseAddPoints(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* FitBase.cs:474 */ public static void FitBaseFitRemoveMatrix(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* FitBase.cs:500 */ public static void FitBaseFitRemoveMatrix(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* FitBase.cs:526 */ public static void FitBaseFitRemovePoints(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* FitBase.cs:552 */ public static void FitBaseRemoveMatrix(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* FitBase.cs:571 */ public static void FitBaseRemoveMatrix(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* FitBase.cs:590 */ public static void FitBaseRemovePoints(global::Ellalin.Metrology.Analysis.Core.FitBase* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
}
}
unsafe partial class Module1
{
    public static global::Progress.State cop;
    public static bool cor;
    public static global::Progress.State cou;
    public static global::Progress.State cox;
    public static int cpa;
    public static int cpc;
    public static bool cpe;
    public static global::Progress.State cpf;
    public static bool cpg;
    public static bool cph;
    public static int cpi;
    public static bool cpq;
    public static global::Ellalin.Metrology.Analysis.Core.Status* std;
    /* Module1.cs:17 */ public static void __ExceptionPtrCopy(void* a0, void* a1) { Native.NotPresent(a0); }
    /* Module1.cs:909 */ public static void _app_exit_callback() { Native.NotPresent(); }
    /* Module1.cs:919 */ public static void _cexit() { Native.NotPresent(); }
    /* Module1.cs:140 */ public static double _Cosh(double a0, double a1) { Native.NotPresent(); return default; }
    /* Module1.cs:915 */ public static void _exit_callback() { Native.NotPresent(); }
    /* Module1.cs:145 */ public static short _Exp(double* a0, double a1, short a2) { Native.NotPresent(a0); return default; }
    /* Module1.cs:150 */ public static double _Sinh(double a0, double a1) { Native.NotPresent(); return default; }
    /* Spectrometry/Psd.cs:175 */ public static void Calculate(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:186 */ public static void Calculate(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:195 */ public static void Calculate(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:206 */ public static void CalculateAveX(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:215 */ public static void CalculateAveX(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:224 */ public static void CalculateAveY(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:233 */ public static void CalculateAveY(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* Module1.cs:622 */ public static global::std.ca* cva(global::std.ca* a0, global::std.ca* a1) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:657 */ public static global::std.ca* cva(global::std.ca* a0, global::std.ca* a1, ulong a2, ulong a3) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:491 */ public static global::std.bp* ddc(global::std.bp* a0, global::std.bp* a1, ulong a2, ulong a3) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:195 */ public static void dea(global::std.jy* a0, global::std.fc* a1) { Native.NotPresent(a0); }
    /* Spectrometry/Brdf.cs:22 */ public static void delete_Brdf(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Brdf* a0) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:74 */ public static void delete_Psd(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { Native.NotPresent(a0); }
    /* Spectrometry/PsdLimitCurve.cs:52 */ public static void delete_PsdLimitCurve(global::Ellalin.Metrology.Analysis.Core.Spectrometry.PsdLimitCurve* a0) { Native.NotPresent(a0); }
    /* Spectrometry/SpectralRmsContribution.cs:57 */ public static void delete_SpectralRmsContribution(global::Ellalin.Metrology.Analysis.Core.Spectrometry.SpectralRmsContribution* a0) { Native.NotPresent(a0); }
    /* Module1.cs:557 */ public static bool dfp(global::f.jw* a0, global::f.jw* a1) { Native.NotPresent(a0); return default; }
    /* Module1.cs:612 */ public static bool dha(global::f.jv* a0, global::f.jv* a1) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:230 */ public static global::System.Exception dlh(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
    /* Module1.cs:848 */ public static bool dlv() { Native.NotPresent(); return default; }
    /* Module1.cs:848 */ public static bool dlw() { Native.NotPresent(); return default; }
    /* Module1.cs:895 */ public static void dlz() { Native.NotPresent(); }
    /* Module1.cs:999 */ public static void dmn(global::f.LanguageSupport* a0) { Native.NotPresent(a0); }
    /* Module1.cs:938 */ public static void dmq() { Native.NotPresent(); }
    /* Module1.cs:894 */ public static void dmy(global::f.rb* a0, string a1) { Native.NotPresent(a0); }
    /* Module1.cs:1007 */ public static string dmz(global::f.rb* a0) { Native.NotPresent(a0); return default; }
    /* Module1.cs:58 */ public static void dnr(long a0) { Native.NotPresent(); }
    /* Module1.cs:51 */ public static void dnz(global::std.exception* a0) { Native.NotPresent(a0); }
    /* Module1.cs:201 */ public static void doo(global::Ellalin.Metrology.Analysis.Core.UnitNumber* a0) { Native.NotPresent(a0); }
    /* Calculation/MinEnclosingRect.cs:32 */ public static double dos(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); return default; }
    /* Module1.cs:251 */ public static void dts(global::Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* a0) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:137 */ public static void ecn(global::Ellalin.Metrology.Analysis.Core.PeakInfo* a0, global::Ellalin.Metrology.Analysis.Core.PeakInfo* a1) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:53 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ecs(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0) { return Native.StatusOf(a0); }
    /* PeakFilter.cs:48 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ect(global::Ellalin.Metrology.Analysis.Core.PeakFilter* a0) { return Native.StatusOf(a0); }
    /* PeakFinder.cs:217 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ecu(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { return Native.StatusOf(a0); }
    /* PeakStats.cs:120 */ public static global::Ellalin.Metrology.Analysis.Core.Status* edb(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0) { return Native.StatusOf(a0); }
    /* SlopeHistogram.cs:38 */ public static int edc(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0) { Native.NotPresent(a0); return default; }
    /* SlopeHistogram.cs:103 */ public static double edd(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0) { Native.NotPresent(a0); return default; }
    /* SlopeHistogram.cs:120 */ public static double ede(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0) { Native.NotPresent(a0); return default; }
    /* SlopeHistogram.cs:137 */ public static double edf(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0) { Native.NotPresent(a0); return default; }
    /* SlopeHistogram.cs:153 */ public static double edg(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0) { Native.NotPresent(a0); return default; }
    /* SlopeHistogram.cs:170 */ public static double edh(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0) { Native.NotPresent(a0); return default; }
    /* SlopeHistogram.cs:177 */ public static double edi(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0) { Native.NotPresent(a0); return default; }
    /* SlopeHistogram.cs:51 */ public static global::Ellalin.Metrology.Analysis.Core.Status* edj(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0) { return Native.StatusOf(a0); }
    /* MatrixClip.cs:26 */ public static int edk(global::Ellalin.Metrology.Analysis.Core.Clipper* a0) { Native.NotPresent(a0); return default; }
    /* MatrixClip.cs:36 */ public static global::Ellalin.Metrology.Analysis.Core.Status* edl(global::Ellalin.Metrology.Analysis.Core.Clipper* a0) { return Native.StatusOf(a0); }
    /* Calculation/Power.cs:33 */ public static void eid(global::Ellalin.Metrology.Analysis.Core.Calculation.Power* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Radius.CenterBehaviorType a1) { Native.NotPresent(a0); }
    /* Calculation/Power.cs:32 */ public static int eie(global::Ellalin.Metrology.Analysis.Core.Calculation.Power* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Power.cs:39 */ public static double eif(global::Ellalin.Metrology.Analysis.Core.Calculation.Power* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Power.cs:43 */ public static double eig(global::Ellalin.Metrology.Analysis.Core.Calculation.Power* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Power.cs:47 */ public static double eih(global::Ellalin.Metrology.Analysis.Core.Calculation.Power* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Power.cs:60 */ public static global::Ellalin.Metrology.Analysis.Core.Status* eii(global::Ellalin.Metrology.Analysis.Core.Calculation.Power* a0) { return Native.StatusOf(a0); }
    /* Calculation/Astigmatism.cs:28 */ public static void eip(global::Ellalin.Metrology.Analysis.Core.Calculation.Astigmatism* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Radius.CenterBehaviorType a1) { Native.NotPresent(a0); }
    /* Calculation/Astigmatism.cs:27 */ public static int eiq(global::Ellalin.Metrology.Analysis.Core.Calculation.Astigmatism* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Astigmatism.cs:39 */ public static global::Ellalin.Metrology.Analysis.Core.Status* eit(global::Ellalin.Metrology.Analysis.Core.Calculation.Astigmatism* a0) { return Native.StatusOf(a0); }
    /* Calculation/SizeStats.cs:62 */ public static void eiu(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/SizeStats.cs:61 */ public static bool eiv(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:71 */ public static double eiw(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:75 */ public static int eix(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:79 */ public static int eiy(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:84 */ public static double eiz(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:88 */ public static int eja(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:92 */ public static int ejb(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:99 */ public static double ejc(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:103 */ public static double ejd(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:108 */ public static double eje(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:112 */ public static double ejf(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:121 */ public static bool ejg(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/SizeStats.cs:122 */ public static void ejh(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/SizeStats.cs:33 */ public static global::Ellalin.Metrology.Analysis.Core.Status* eji(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0) { return Native.StatusOf(a0); }
    /* Calculation/MinEnclosingRect.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejj(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0) { return Native.StatusOf(a0); }
    /* Calculation/MinEnclosingRect.cs:33 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejk(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0) { return Native.StatusOf(a0); }
    /* Calculation/MinEnclosingRect.cs:34 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejl(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0) { return Native.StatusOf(a0); }
    /* Calculation/MinEnclosingRect.cs:35 */ public static double ejm(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/MinEnclosingRect.cs:35 */ public static double ejn(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/MinEnclosingRect.cs:36 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejo(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0) { return Native.StatusOf(a0); }
    /* Calculation/MinEnclosingRect.cs:37 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejp(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0) { return Native.StatusOf(a0); }
    /* Calculation/MinEnclosingRect.cs:85 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejq(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0) { return Native.StatusOf(a0); }
    /* Calculation/Texture/MaterialRatio.cs:28 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejr(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio* a0) { return Native.StatusOf(a0); }
    /* Calculation/Texture/Iso13565_2.cs:28 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejs(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso13565_2* a0) { return Native.StatusOf(a0); }
    /* Calculation/Texture/Iso25178_2SdcParams.cs:32 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejt(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams* a0) { return Native.StatusOf(a0); }
    /* Calculation/Texture/Birmingham14Leftovers.cs:25 */ public static global::Ellalin.Metrology.Analysis.Core.Status* eju(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Birmingham14Leftovers* a0) { return Native.StatusOf(a0); }
    /* Calculation/Fringe/FringeVisibility.cs:101 */ public static uint ejv(global::Ellalin.Metrology.Analysis.Core.Calculation.Fringe.FringeVisibility* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Fringe/FringeVisibility.cs:29 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ejw(global::Ellalin.Metrology.Analysis.Core.Calculation.Fringe.FringeVisibility* a0) { return Native.StatusOf(a0); }
    /* Module1.cs:331 */ public static void enn(global::Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.Iso25178* a0) { Native.NotPresent(a0); }
    /* Calculation/Circularity.cs:89 */ public static void eno(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/Circularity.cs:84 */ public static bool enp(global::Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:30 */ public static global::Ellalin.Metrology.Analysis.Core.Status* enu(global::Ellalin.Metrology.Analysis.Core.Calculation.Length* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:68 */ public static bool enw(global::Ellalin.Metrology.Analysis.Core.Calculation.Homogeneity* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:72 */ public static void enx(global::Ellalin.Metrology.Analysis.Core.Calculation.Homogeneity* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:82 */ public static global::Ellalin.Metrology.Analysis.Core.Status* eny(global::Ellalin.Metrology.Analysis.Core.Calculation.Homogeneity* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:109 */ public static global::Ellalin.Metrology.Analysis.Core.Status* enz(global::Ellalin.Metrology.Analysis.Core.Calculation.CountValid* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:182 */ public static bool eoa(global::Ellalin.Metrology.Analysis.Core.Calculation.CountValid* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:186 */ public static void eob(global::Ellalin.Metrology.Analysis.Core.Calculation.CountValid* a0, bool a1) { Native.NotPresent(a0); }
    /* Module1.cs:341 */ public static void eoc(global::Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* a0) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:324 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* eod(global::Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* a0) { Native.NotPresent(a0); return a0; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:312 */ public static global::Ellalin.Metrology.Analysis.Core.Status* eot(global::Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* a0) { return Native.StatusOf(a0); }
    /* Module1.cs:351 */ public static void eou(global::Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* a0) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:395 */ public static void eov(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:401 */ public static void eow(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:407 */ public static void eox(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:413 */ public static void eoy(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:419 */ public static void eoz(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:425 */ public static void epa(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, bool a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:430 */ public static void epb(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, double a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:435 */ public static void epc(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, double a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:444 */ public static void epd(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr.ClipMode a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:463 */ public static int epk(global::Ellalin.Metrology.Analysis.Core.Calculation.Pvr* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:486 */ public static global::Ellalin.Metrology.Analysis.Core.Status* epm(global::Ellalin.Metrology.Analysis.Core.Calculation.Area* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:565 */ public static global::Ellalin.Metrology.Analysis.Core.Status* epo(global::Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:639 */ public static global::Ellalin.Metrology.Analysis.Core.Status* epp(global::Ellalin.Metrology.Analysis.Core.Calculation.OgiveError* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:714 */ public static global::Ellalin.Metrology.Analysis.Core.Status* epr(global::Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:768 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ept(global::Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:856 */ public static global::Ellalin.Metrology.Analysis.Core.Status* epu(global::Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* a0) { return Native.StatusOf(a0); }
    /* Module1.cs:421 */ public static void eqe(global::Ellalin.Metrology.Analysis.Core.ComplexUnitNumber* a0) { Native.NotPresent(a0); }
    /* Module1.cs:471 */ public static void eri(global::Ellalin.Metrology.Analysis.Core.Spectrometry.PsdLimitCurve* a0) { Native.NotPresent(a0); }
    /* fa.cs:26 */ public static global::System.IntPtr euz(global::Ellalin.Metrology.Analysis.Core.fo* a0) { Native.NotPresent(a0); return default; }
    /* fa.cs:27 */ public static global::System.IntPtr eva(global::Ellalin.Metrology.Analysis.Core.fo* a0) { Native.NotPresent(a0); return default; }
    /* fa.cs:29 */ public static int evb(global::Ellalin.Metrology.Analysis.Core.fo* a0) { Native.NotPresent(a0); return default; }
    /* fa.cs:28 */ public static int evc(global::Ellalin.Metrology.Analysis.Core.fo* a0) { Native.NotPresent(a0); return default; }
    /* fa.cs:30 */ public static int evd(global::Ellalin.Metrology.Analysis.Core.fo* a0) { Native.NotPresent(a0); return default; }
    /* fb.cs:27 */ public static global::System.IntPtr eve(global::Ellalin.Metrology.Analysis.Core.fp* a0) { Native.NotPresent(a0); return default; }
    /* fb.cs:28 */ public static global::System.IntPtr evf(global::Ellalin.Metrology.Analysis.Core.fp* a0) { Native.NotPresent(a0); return default; }
    /* fb.cs:30 */ public static int evg(global::Ellalin.Metrology.Analysis.Core.fp* a0) { Native.NotPresent(a0); return default; }
    /* fb.cs:29 */ public static int evh(global::Ellalin.Metrology.Analysis.Core.fp* a0) { Native.NotPresent(a0); return default; }
    /* fb.cs:31 */ public static int evi(global::Ellalin.Metrology.Analysis.Core.fp* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/RemoveRotationallyInvariantSurface.cs:48 */ public static void ezg(global::Ellalin.Metrology.Analysis.Core.RemoveRotationallyInvariantSurface* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, double a2, double a3, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a4) { Native.NotPresent(a0); }
    /* PeakFilter.cs:47 */ public static void fcz(global::Ellalin.Metrology.Analysis.Core.PeakFilter* a0, global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a1) { Native.NotPresent(a0); }
    /* Module1.cs:431 */ public static void fdw(global::Ellalin.Metrology.Analysis.Core.NShear.RiSeparator* a0) { Native.NotPresent(a0); }
    /* PeakStats.cs:117 */ public static void fhu(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0, global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a1, global::Ellalin.Metrology.Analysis.Core.PeakInfo* a2) { Native.NotPresent(a0); }
    /* PeakStats.cs:50 */ public static double fhv(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0) { Native.NotPresent(a0); return default; }
    /* PeakStats.cs:59 */ public static double fhw(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0) { Native.NotPresent(a0); return default; }
    /* PeakStats.cs:68 */ public static double fhx(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0) { Native.NotPresent(a0); return default; }
    /* PeakStats.cs:77 */ public static double fhy(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0) { Native.NotPresent(a0); return default; }
    /* PeakStats.cs:86 */ public static double fhz(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0) { Native.NotPresent(a0); return default; }
    /* PeakStats.cs:95 */ public static double fia(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0) { Native.NotPresent(a0); return default; }
    /* PeakStats.cs:106 */ public static double fib(global::Ellalin.Metrology.Analysis.Core.PeakStats* a0) { Native.NotPresent(a0); return default; }
    /* PeakInfoList.cs:225 */ public static void fie(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0, global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a1) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:111 */ public static global::Ellalin.Metrology.Analysis.Core.PeakInfo* fif(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0, int a1) { Native.NotPresent(a0); return (global::Ellalin.Metrology.Analysis.Core.PeakInfo*)Native.Alloc(sizeof(global::Ellalin.Metrology.Analysis.Core.PeakInfo)); }
    /* PeakInfoList.cs:107 */ public static int fig(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0) { Native.NotPresent(a0); return default; }
    /* PeakInfoList.cs:184 */ public static int fih(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0) { Native.NotPresent(a0); return default; }
    /* PeakInfoList.cs:243 */ public static void fii(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0, int a1) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:300 */ public static void fij(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0, int a1, global::Ellalin.Metrology.Analysis.Core.PeakInfo* a2) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:276 */ public static void fik(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0, global::Ellalin.Metrology.Analysis.Core.PeakInfo* a1) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:315 */ public static void fil(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:338 */ public static void fim(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0, int a1) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:357 */ public static void fin(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0, int a1) { Native.NotPresent(a0); }
    /* PeakInfoList.cs:376 */ public static void fio(global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a0, global::Ellalin.Metrology.Analysis.Core.PeakComparer* a1) { Native.NotPresent(a0); }
    /* PeakFinder.cs:214 */ public static void fjv(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1, global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a2) { Native.NotPresent(a0); }
    /* PeakFinder.cs:230 */ public static void fjv(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.PeakInfoList* a2) { Native.NotPresent(a0); }
    /* PeakFinder.cs:96 */ public static void fjw(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, bool a1) { Native.NotPresent(a0); }
    /* PeakFinder.cs:92 */ public static bool fjx(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { Native.NotPresent(a0); return default; }
    /* PeakFinder.cs:114 */ public static void fjy(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, int a1) { Native.NotPresent(a0); }
    /* PeakFinder.cs:110 */ public static int fjz(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { Native.NotPresent(a0); return default; }
    /* PeakFinder.cs:130 */ public static void fka(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, double a1) { Native.NotPresent(a0); }
    /* PeakFinder.cs:126 */ public static double fkb(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { Native.NotPresent(a0); return default; }
    /* PeakFinder.cs:148 */ public static void fkc(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, double a1) { Native.NotPresent(a0); }
    /* PeakFinder.cs:144 */ public static double fkd(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { Native.NotPresent(a0); return default; }
    /* PeakFinder.cs:163 */ public static void fke(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, double a1) { Native.NotPresent(a0); }
    /* PeakFinder.cs:159 */ public static double fkf(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { Native.NotPresent(a0); return default; }
    /* PeakFinder.cs:182 */ public static void fkg(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, double a1) { Native.NotPresent(a0); }
    /* PeakFinder.cs:178 */ public static double fkh(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { Native.NotPresent(a0); return default; }
    /* PeakFinder.cs:201 */ public static void fki(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0, int a1) { Native.NotPresent(a0); }
    /* PeakFinder.cs:197 */ public static int fkj(global::Ellalin.Metrology.Analysis.Core.PeakFinder* a0) { Native.NotPresent(a0); return default; }
    /* Module1.cs:451 */ public static void fla(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Brdf* a0) { Native.NotPresent(a0); }
    /* Module1.cs:481 */ public static void flr(global::Ellalin.Metrology.Analysis.Core.Spectrometry.SpectralRmsContribution* a0) { Native.NotPresent(a0); }
    /* Module1.cs:461 */ public static void flv(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { Native.NotPresent(a0); }
    /* Module1.cs:441 */ public static void fme(global::Ellalin.Metrology.Analysis.Core.Spectrometry.AmplitudeSpectrum* a0) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:588 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* fta(global::Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* a0) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:371 */ public static void ftb(global::Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* a0) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:227 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* ftk(global::Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* a0) { Native.NotPresent(a0); return a0; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:206 */ public static global::Ellalin.Metrology.Analysis.Core.Status* ftm(global::Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* a0) { return Native.StatusOf(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:120 */ public static int ftq(global::Ellalin.Metrology.Analysis.Core.Calculation.CountValid* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:128 */ public static int ftq(global::Ellalin.Metrology.Analysis.Core.Calculation.CountValid* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:140 */ public static int ftq(global::Ellalin.Metrology.Analysis.Core.Calculation.CountValid* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:148 */ public static int ftq(global::Ellalin.Metrology.Analysis.Core.Calculation.CountValid* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:160 */ public static int ftr(global::Ellalin.Metrology.Analysis.Core.Point3DArray* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:164 */ public static int ftr(global::Ellalin.Metrology.Analysis.Core.DoubleArray* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:168 */ public static int ftr(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:172 */ public static int ftr(global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:514 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Area* fud(global::Ellalin.Metrology.Analysis.Core.Calculation.Area* a0) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:361 */ public static void fue(global::Ellalin.Metrology.Analysis.Core.Calculation.Area* a0) { Native.NotPresent(a0); }
    /* Calculation/MinEnclosingRect.cs:82 */ public static void fvt(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/MinEnclosingRect.cs:98 */ public static void fvt(global::Ellalin.Metrology.Analysis.Core.Calculation.MinEnclosingRect* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Power.cs:57 */ public static void fvx(global::Ellalin.Metrology.Analysis.Core.Calculation.Power* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Power.cs:101 */ public static void fvx(global::Ellalin.Metrology.Analysis.Core.Calculation.Power* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/SizeStats.cs:143 */ public static void fvz(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0, global::Ellalin.Metrology.Analysis.Core.RegionIdMatrix2D* a1, global::Ellalin.Metrology.Analysis.Core.RegionInfo* a2) { Native.NotPresent(a0); }
    /* Calculation/SizeStats.cs:178 */ public static void fvz(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/SizeStats.cs:204 */ public static void fvz(global::Ellalin.Metrology.Analysis.Core.Calculation.SizeStats* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:882 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* fwi(global::Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* a0) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:401 */ public static void fwj(global::Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* a0) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:679 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* fwt(global::Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* a0) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:381 */ public static void fwu(global::Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* a0) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:713 */ public static void fwv(global::Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a2) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:724 */ public static void fwv(global::Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:27 */ public static void fwx(global::Ellalin.Metrology.Analysis.Core.Calculation.Length* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:39 */ public static void fwx(global::Ellalin.Metrology.Analysis.Core.Calculation.Length* a0, global::Ellalin.Metrology.Analysis.Core.Point3DArray* a1) { Native.NotPresent(a0); }
    /* Calculation/Circularity.cs:12 */ public static double fwz(global::Ellalin.Metrology.Analysis.Core.Calculation.Circularity* a0) { Native.NotPresent(a0); return default; }
    /* Calculation/Texture/MaterialRatio.cs:47 */ public static void fxm(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a2, bool a3, int a4) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialRatio.cs:63 */ public static void fxm(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a2, bool a3, int a4) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialRatio.cs:79 */ public static void fxm(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a2, bool a3, int a4) { Native.NotPresent(a0); }
    /* Calculation/Texture/MaterialRatio.cs:132 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* fxn(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a0) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:261 */ public static void fxo(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a0) { Native.NotPresent(a0); }
    /* Module1.cs:321 */ public static void fxz(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.TextureAspectRatio* a0) { Native.NotPresent(a0); }
    /* Module1.cs:311 */ public static void fyw(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/Iso25178_2SdcParams.cs:478 */ public static void gak(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a1, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* a2) { Native.NotPresent(a0); }
    /* Calculation/Texture/Iso25178_2SdcParams.cs:494 */ public static void gal(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a1, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* a2) { Native.NotPresent(a0); }
    /* Calculation/Texture/Iso25178_2SdcParams.cs:510 */ public static void gam(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams* a0, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* a1, global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* a2) { Native.NotPresent(a0); }
    /* Calculation/Texture/Iso25178_2SdcParams.cs:93 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* gan(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* a0, double a1, double a2) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:271 */ public static void gao(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/Iso25178_2SdcParams.cs:231 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* gap(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* a0, double a1) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:281 */ public static void gaq(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* a0) { Native.NotPresent(a0); }
    /* Calculation/Texture/Iso25178_2SdcParams.cs:377 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* gar(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* a0, double a1, double a2) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:291 */ public static void gas(global::Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* a0) { Native.NotPresent(a0); }
    /* Calculation/Astigmatism.cs:37 */ public static void gaw(global::Ellalin.Metrology.Analysis.Core.Calculation.Astigmatism* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Calculation/Astigmatism.cs:51 */ public static void gaw(global::Ellalin.Metrology.Analysis.Core.Calculation.Astigmatism* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1) { Native.NotPresent(a0); }
    /* Module1.cs:301 */ public static void gba(global::Ellalin.Metrology.Analysis.Core.Calculation.Fringe.FringeVisibility* a0) { Native.NotPresent(a0); }
    /* Calculation/Fringe/FringeVisibility.cs:83 */ public static void gbb(global::Ellalin.Metrology.Analysis.Core.Calculation.Fringe.FringeVisibility* a0, global::Ellalin.Metrology.Analysis.Core.FrameBuffer* a1) { Native.NotPresent(a0); }
    /* Calculation/Fringe/FringeVisibility.cs:102 */ public static void gbd(global::Ellalin.Metrology.Analysis.Core.Calculation.Fringe.FringeVisibility* a0, uint a1) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:81 */ public static void gbi(global::Ellalin.Metrology.Analysis.Core.Calculation.Homogeneity* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a2) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:91 */ public static void gbi(global::Ellalin.Metrology.Analysis.Core.Calculation.Homogeneity* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a2) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:780 */ public static global::Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* gbm(global::Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* a0) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:391 */ public static void gbn(global::Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* a0) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:811 */ public static void gbo(global::Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, double a2) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:822 */ public static void gbo(global::Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* a0, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a1, double a2) { Native.NotPresent(a0); }
    /* Calculation/Ellalin.Metrology.Analysis.Interop.Calculation.cs:649 */ public static void gbx(global::Ellalin.Metrology.Analysis.Core.Calculation.OgiveError* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.UnitNumber* a2) { Native.NotPresent(a0); }
    /* SlopeHistogram.cs:79 */ public static void gdp(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a2) { Native.NotPresent(a0); }
    /* SlopeHistogram.cs:90 */ public static void gdp(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* a2) { Native.NotPresent(a0); }
    /* SlopeHistogram.cs:50 */ public static void gdq(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, int a2) { Native.NotPresent(a0); }
    /* SlopeHistogram.cs:66 */ public static void gdq(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, int a2) { Native.NotPresent(a0); }
    /* SlopeHistogram.cs:49 */ public static void gds(global::Ellalin.Metrology.Analysis.Core.SlopeHistogram* a0, int a1) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:96 */ public static bool get_CropData(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { Native.NotPresent(a0); return default; }
    /* Spectrometry/SpectralRmsContribution.cs:21 */ public static global::Ellalin.Metrology.Analysis.Core.Status* get_ErrorHandler(global::Ellalin.Metrology.Analysis.Core.Spectrometry.SpectralRmsContribution* a0) { return Native.StatusOf(a0); }
    /* Spectrometry/Brdf.cs:30 */ public static global::Ellalin.Metrology.Analysis.Core.Status* get_ErrorHandler(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Brdf* a0) { return Native.StatusOf(a0); }
    /* Spectrometry/PsdLimitCurve.cs:18 */ public static global::Ellalin.Metrology.Analysis.Core.Status* get_ErrorHandler(global::Ellalin.Metrology.Analysis.Core.Spectrometry.PsdLimitCurve* a0) { return Native.StatusOf(a0); }
    /* Spectrometry/Psd.cs:30 */ public static global::Ellalin.Metrology.Analysis.Core.Status* get_ErrorHandler(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { return Native.StatusOf(a0); }
    /* Fourier/JMatrix.cs:16 */ public static global::Ellalin.Metrology.Analysis.Core.Status* get_ErrorHandler(global::Ellalin.Metrology.Analysis.Core.Fourier.JMatrix* a0) { return Native.StatusOf(a0); }
    /* Spectrometry/Psd.cs:139 */ public static int get_Padding1D(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { Native.NotPresent(a0); return default; }
    /* Spectrometry/Psd.cs:158 */ public static int get_Padding2D(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { Native.NotPresent(a0); return default; }
    /* Spectrometry/Psd.cs:126 */ public static int get_PreprocessingMethod(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { Native.NotPresent(a0); return default; }
    /* Spectrometry/Psd.cs:113 */ public static int get_Window(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { Native.NotPresent(a0); return default; }
    /* Spectrometry/SpectralRmsContribution.cs:21 */ public static bool GetError(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.dod(a0); }
    /* Spectrometry/Psd.cs:244 */ public static void GetNDFrom2D(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, global::Ellalin.Metrology.Analysis.Core.DoubleArray* a2) { Native.NotPresent(a0); }
    /* MatrixClip.cs:35 */ public static void ggo(global::Ellalin.Metrology.Analysis.Core.Clipper* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, int a2, int a3) { Native.NotPresent(a0); }
    /* MatrixClip.cs:48 */ public static void ggo(global::Ellalin.Metrology.Analysis.Core.Clipper* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, double a2, double a3) { Native.NotPresent(a0); }
    /* MatrixClip.cs:60 */ public static void ggp(global::Ellalin.Metrology.Analysis.Core.Clipper* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1, int a2) { Native.NotPresent(a0); }
    /* MatrixClip.cs:72 */ public static void ggp(global::Ellalin.Metrology.Analysis.Core.Clipper* a0, global::Ellalin.Metrology.Analysis.Core.DoubleWindow2D* a1, double a2) { Native.NotPresent(a0); }
    /* Module1.cs:411 */ public static void ggu(global::Ellalin.Metrology.Analysis.Core.AbortableController* a0) { Native.NotPresent(a0); }
    /* Module1.cs:773 */ public static char* gkq(global::Ellalin.Metrology.Analysis.Core.Status* a0) { Native.NotPresent(a0); return null; }
    /* Module1.cs:747 */ public static void glm(global::Ellalin.Metrology.Analysis.Core.Storage.UnitConverterSet* a0) { Native.NotPresent(a0); }
    /* Storage/FrameBufferLoader.cs:41 */ public static double gmm(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:49 */ public static double gmn(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:57 */ public static double gmo(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:65 */ public static int gmp(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:73 */ public static double gmq(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:84 */ public static bool gmr(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:92 */ public static double gms(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:100 */ public static double gmt(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:108 */ public static double gmu(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:116 */ public static double gmv(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:124 */ public static double gmw(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:132 */ public static double gmx(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:140 */ public static int gmy(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:148 */ public static int gmz(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:156 */ public static double gna(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:164 */ public static double gnb(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:172 */ public static double gnc(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:180 */ public static double gnd(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferLoader.cs:188 */ public static double gne(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:38 */ public static global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* gng(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return a0; }
    /* Storage/FrameBufferSaver.cs:230 */ public static global::Ellalin.Metrology.Analysis.Core.Status* gnh(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { return Native.StatusOf(a0); }
    /* Storage/FrameBufferSaver.cs:84 */ public static void gni(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:95 */ public static void gnj(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:106 */ public static void gnk(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, int a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:117 */ public static void gnl(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, int a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:128 */ public static void gnm(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, int a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:139 */ public static void gnn(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:150 */ public static void gno(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:161 */ public static void gnp(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:172 */ public static void gnq(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:183 */ public static void gnr(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:194 */ public static void gns(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:205 */ public static void gnt(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:216 */ public static void gnu(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, double a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:227 */ public static void gnv(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0, global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* a1) { Native.NotPresent(a0); }
    /* Storage/FrameBufferSaver.cs:81 */ public static double gnw(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:92 */ public static double gnx(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:103 */ public static int gny(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:114 */ public static int gnz(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:125 */ public static int goa(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:136 */ public static double gob(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:147 */ public static double goc(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:158 */ public static double god(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:169 */ public static double goe(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:180 */ public static double gof(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:191 */ public static double gog(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:202 */ public static double goh(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Storage/FrameBufferSaver.cs:213 */ public static double goi(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); return default; }
    /* Module1.cs:757 */ public static void gos(global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* a0) { Native.NotPresent(a0); }
    /* Module1.cs:617 */ public static global::std.bp* ifj(global::std.bp* a0, global::std.bp* a1) { Native.NotPresent(a0); return a0; }
    /* Module1.cs:165 */ public static double ldexp(double a0, int a1) { Native.NotPresent(); return default; }
    /* Module1.cs:23 */ public static void* memmove(void* a0, void* a1, ulong a2) { Native.NotPresent(a0); return a0; }
    /* Spectrometry/Psd.cs:48 */ public static global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* new_Psd(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0) { Native.NotPresent(a0); return a0; }
    /* Spectrometry/PsdLimitCurve.cs:34 */ public static global::Ellalin.Metrology.Analysis.Core.Spectrometry.PsdLimitCurve* new_PsdLimitCurve(global::Ellalin.Metrology.Analysis.Core.Spectrometry.PsdLimitCurve* a0) { Native.NotPresent(a0); return a0; }
    /* Spectrometry/SpectralRmsContribution.cs:37 */ public static global::Ellalin.Metrology.Analysis.Core.Spectrometry.SpectralRmsContribution* new_SpectralRmsContribution(global::Ellalin.Metrology.Analysis.Core.Spectrometry.SpectralRmsContribution* a0) { Native.NotPresent(a0); return a0; }
    /* Interpolation/MatrixResizer.cs:16 */ public static void Resize(global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a0, global::Ellalin.Metrology.Analysis.Core.IntWindow2D* a1) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:102 */ public static void set_CropData(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, bool a1) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:144 */ public static void set_Padding1D(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.Spectrometry.FftPadding1DType a1) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:163 */ public static void set_Padding2D(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.Spectrometry.FftPadding2DType a1) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:131 */ public static void set_PreprocessingMethod(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.Spectrometry.PreprocessingType a1) { Native.NotPresent(a0); }
    /* Spectrometry/Psd.cs:118 */ public static void set_Window(global::Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* a0, global::Ellalin.Metrology.Analysis.Core.Spectrometry.FftWindow.FftWindowType a1) { Native.NotPresent(a0); }
    /* Spectrometry/SpectralRmsContribution.cs:23 */ public static global::System.Exception ToException(global::Ellalin.Metrology.Analysis.Core.Status* a0) { return Module1.cuw(a0); }
}
