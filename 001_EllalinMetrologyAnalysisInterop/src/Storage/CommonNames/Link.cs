/*
 * Exposes a fixed set of string names through static read-only properties, each returning a
 * private static readonly field whose text matches the property's own name; for example,
 * Link.PhaseMap returns "PhaseMap". The class holds no instance state and cannot be created from
 * outside, so callers only read the values through the type name. Nothing in the class changes
 * these strings after static initialization, and none of them is null or empty.
 */
#region
using System.Diagnostics.CodeAnalysis;
#endregion
namespace Ellalin.Metrology.Analysis.Interop.Storage.CommonNames
{
    /// <summary>
    /// The attribute only silences a code-analysis rule and has no effect on how the class behaves
    /// at run time or on what the properties return.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    public sealed class Link
    {
        #region Fields
        /// <summary>
        /// Each field is static readonly rather than const, so a caller in another assembly reads
        /// the value at run time instead of having the literal copied in when that caller compiles.
        /// An edit here reaches those callers once this assembly is rebuilt, and no field can be
        /// reassigned after the type's static initialization.
        /// </summary>
        private static readonly string acquisition = "Acquisition";
        private static readonly string acquisitionMask = "AcquisitionMask";
        private static readonly string attributes = "Attributes";
        private static readonly string blob = "Blob";
        private static readonly string contrast = "Contrast";
        private static readonly string dataCube = "DataCube";
        private static readonly string dispersionRegionMap = "DispersionRegionMap";
        private static readonly string doubleMatrix2D = "DoubleMatrix2D";
        private static readonly string dynaPhaseSignal = "DynaPhaseSignal";
        private static readonly string elementSubType = "ElementSubType";
        /// <summary>
        /// Field order has no effect on the values, since each field is initialized from its own
        /// literal and no field refers to another.
        /// </summary>
        private static readonly string dataElementCategory = "DataElementCategory";
        private static readonly string first = "First";
        private static readonly string frameBuffer = "FrameBuffer";
        private static readonly string groupNumber = "GroupNumber";
        private static readonly string idr = "Idr";
        private static readonly string image = "Image";
        private static readonly string intensity = "Intensity";
        private static readonly string intMatrix2D = "IntMatrix2D";
        private static readonly string ise = "Ise";
        private static readonly string mask = "Mask";
        private static readonly string measurement = "Measurement";
        private static readonly string meritMap = "MeritMap";
        /// <summary>
        /// Missing, SyntheticNull and Unknown are ordinary non-empty strings like the rest. None of
        /// them stands for a null reference, so a null check on any property of this class is never
        /// true.
        /// </summary>
        private static readonly string missing = "Missing";
        private static readonly string name = "Name";
        private static readonly string peakFrame = "PeakFrame";
        private static readonly string phaseMap = "PhaseMap";
        private static readonly string quadrantCheck = "QuadrantCheck";
        private static readonly string rest = "Rest";
        private static readonly string sequence = "Sequence";
        private static readonly string signalSpectrum = "SignalSpectrum";
        private static readonly string surface = "Surface";
        private static readonly string syntheticNull = "SyntheticNull";
        private static readonly string systemCharacterization = "SystemCharacterization";
        private static readonly string systemError = "SystemError";
        private static readonly string unknown = "Unknown";
        #endregion
        #region Constructor
        /// <summary>
        /// The private constructor, together with sealed, stops code outside the class from
        /// creating or deriving an instance. The class declares no instance members, so an instance
        /// would carry nothing.
        /// </summary>
        private Link()
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Each getter returns the stored reference unchanged and there is no setter. Comparing
        /// with == or string.Equals checks content, and that default comparison is ordinal and
        /// case-sensitive, so "acquisition" would not match this value.
        /// </summary>
        public static string Acquisition
        {
            get
            {
                return acquisition;
            }
        }
        public static string AcquisitionMask
        {
            get
            {
                return acquisitionMask;
            }
        }
        public static string Attributes
        {
            get
            {
                return attributes;
            }
        }
        public static string Blob
        {
            get
            {
                return blob;
            }
        }
        public static string Contrast
        {
            get
            {
                return contrast;
            }
        }
        public static string DataCube
        {
            get
            {
                return dataCube;
            }
        }
        public static string DispersionRegionMap
        {
            get
            {
                return dispersionRegionMap;
            }
        }
        public static string DoubleMatrix2D
        {
            get
            {
                return doubleMatrix2D;
            }
        }
        public static string DynaPhaseSignal
        {
            get
            {
                return dynaPhaseSignal;
            }
        }
        public static string ElementSubType
        {
            get
            {
                return elementSubType;
            }
        }
        public static string DataElementCategory
        {
            get
            {
                return dataElementCategory;
            }
        }
        public static string First
        {
            get
            {
                return first;
            }
        }
        public static string FrameBuffer
        {
            get
            {
                return frameBuffer;
            }
        }
        public static string GroupNumber
        {
            get
            {
                return groupNumber;
            }
        }
        public static string Idr
        {
            get
            {
                return idr;
            }
        }
        public static string Image
        {
            get
            {
                return image;
            }
        }
        public static string Intensity
        {
            get
            {
                return intensity;
            }
        }
        public static string IntMatrix2D
        {
            get
            {
                return intMatrix2D;
            }
        }
        public static string Ise
        {
            get
            {
                return ise;
            }
        }
        public static string Mask
        {
            get
            {
                return mask;
            }
        }
        public static string Measurement
        {
            get
            {
                return measurement;
            }
        }
        public static string MeritMap
        {
            get
            {
                return meritMap;
            }
        }
        public static string Missing
        {
            get
            {
                return missing;
            }
        }
        /// <summary>
        /// Name is a plain value like the others: its getter returns the literal "Name", not the
        /// name of this class or of any object.
        /// </summary>
        public static string Name
        {
            get
            {
                return name;
            }
        }
        public static string PeakFrame
        {
            get
            {
                return peakFrame;
            }
        }
        public static string PhaseMap
        {
            get
            {
                return phaseMap;
            }
        }
        public static string QuadrantCheck
        {
            get
            {
                return quadrantCheck;
            }
        }
        public static string Rest
        {
            get
            {
                return rest;
            }
        }
        public static string Sequence
        {
            get
            {
                return sequence;
            }
        }
        public static string SignalSpectrum
        {
            get
            {
                return signalSpectrum;
            }
        }
        public static string Surface
        {
            get
            {
                return surface;
            }
        }
        public static string SyntheticNull
        {
            get
            {
                return syntheticNull;
            }
        }
        public static string SystemCharacterization
        {
            get
            {
                return systemCharacterization;
            }
        }
        public static string SystemError
        {
            get
            {
                return systemError;
            }
        }
        /// <summary>
        /// A new value added to this class needs both a private field and a getter like the ones
        /// above, because the properties only read the fields and hold no text of their own.
        /// </summary>
        public static string Unknown
        {
            get
            {
                return unknown;
            }
        }
        #endregion
    }
}
