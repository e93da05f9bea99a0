#define CODE_ANALYSIS
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    /// <summary>
    /// UnitConverter for X (and Y) data
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public class LateralConverter : ArrayIndexConverter
    {

        /// <summary>
        /// Destructor
        /// </summary>
        ~LateralConverter()
        {
            Dispose(false);
        }

        unsafe private Ellalin.Metrology.Analysis.Core.UnitConverters.LateralConverter* conv;

        /// <summary>
        /// Gets/sets Lateral Resolution
        /// </summary>
        unsafe public double LateralRes
        {
            get
            {
                if (base.manager == null)
                {
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                }
                return (*conv).GetLateralResolution();
            }
            set
            {
                if (base.manager == null)
                {
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                }
                (*conv).SetLateralResolution(value);
            }
        }

        /// <summary>
        /// Checks if Lateral Resolution is valid.
        /// </summary>
        unsafe public bool LateralResIsValid {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return ((*conv)).IsLateralResolutionValid();
            }
        }

        /// <summary>
        /// The invalid lateral resolution value
        /// </summary>
        public static double InvalidLateralRes = 0;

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
