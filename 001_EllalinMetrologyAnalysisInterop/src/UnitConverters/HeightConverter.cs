#define CODE_ANALYSIS
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{

    /// <summary>
    /// UnitConverter for Z data units (Meters, Radians and Count).
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public class HeightConverter : UnitConverter
    {
        /// <summary>
        /// Default Interferometer scale factor
        /// </summary>
        public static double DefaultIntfScaleFactor = 1.0;

        /// <summary>
        /// Default ObliquityFactor (Vermier constant)
        /// </summary>
        public static double DefaultObliquityFactor = 2.0;

        /// <summary>
        /// Invalid Wavelength
        /// </summary>
        public static double InvalidWaveLength = 0;

        /// <summary>
        /// Invalid Interferometer Scale Factor
        /// </summary>
        public static double InvalidIntfScaleFactor = 0;

        /// <summary>
        /// Invalid ObliquityFactor (Vermier constant)
        /// </summary>
        public static double InvalidObliquityFactor = 0;

        /// <summary>
        /// Destructor
        /// </summary>
        ~HeightConverter()
        {
            Dispose(false);
        }

        unsafe private Ellalin.Metrology.Analysis.Core.UnitConverters.HeightConverter* conv;

        /// <summary>
        /// Gets the wavelength(in meters).
        /// </summary>
        unsafe public double WaveLength
        {
            get
            {
                if (base.manager == null)
                {
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                }
                return (*conv).GetWaveLength();
            }
        }

        /// <summary>
        /// Sets the user wavelength(in meters).
        /// </summary>
        public static double UserWavelength {
            set {
                Ellalin.Metrology.Analysis.Core.UnitConverters.HeightConverter.SetUserWaveLength(value);
            }
        }

        /// <summary>
        /// Gets the Interferometer Scale Factor
        /// </summary>
        unsafe public double IntfScaleFactor
        {
            get
            {
                if (base.manager == null)
                {
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                }
                return (*conv).GetIntfScaleFactor();
            }
        }

        /// <summary>
        /// Gets the Obliquity Factor
        /// </summary>
        unsafe public double ObliquityFactor
        {
            get
            {
                if (base.manager == null)
                {
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                }
                return (*conv).GetObliquityFactor();
            }
        }

        /// <summary>
        /// Gets whether the wavelength is valid.
        /// </summary>
        unsafe public bool  WavelengthIsValid {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return (*conv).IsWaveLengthValid();
            }
        }

        /// <summary>
        /// Gets whether the interferometer scale factor is valid.
        /// </summary>
        unsafe public bool IntfScaleFactorIsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (*conv).IsIntfScaleFactorValid();
            }
        }

        /// <summary>
        /// Gets whether the ObliquityFactor is valid.
        /// </summary>
        unsafe public bool ObliquityFactorIsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (*conv).IsObliquityFactorValid();
            }
        }

        #region Dispose

#if CODE_ANALYSIS
        [HandleProcessCorruptedStateExceptions]
#endif
        /// <summary>
        /// Frees resources
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool a_disposing)
        {
            if (a_disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion Dispose
    }


}
