#define CODE_ANALYSIS
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    /// <summary>
    /// Converts units with reference to an underlying array.
    /// This class is the base class for LateralConverter.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public class ArrayIndexConverter : UnitConverter
    {

        /// <summary>
        /// Invalid PixelSize.
        /// </summary>
        public static double InvalidPixelSize = 0;

        /// <summary>
        /// Destructor
        /// </summary>
        ~ArrayIndexConverter()
        {
            Dispose(false);
        }

        unsafe private Ellalin.Metrology.Analysis.Core.UnitConverters.ArrayIndexConverter* conv;

        /// <summary>
        /// Checks if pixel size is valid
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool IsPixelSizeValid() {
            return ((*conv)).IsPixelSizeValid();
        }

        /// <summary>
        /// Sets the Pixel Size
        /// </summary>
        unsafe public void SetPixelSize(double pixSize)
        {
            ((*conv)).SetPixelSize(pixSize);
            CheckError();
        }

        /// <summary>
        /// Sets the Pixel Size
        /// </summary>
        unsafe public void SetPixelSize(UnitNumber pixSize) {
            ((*conv)).SetPixelSize( pixSize.GetInternal());
            CheckError();
        }

        /// <summary>
        /// Gets the Pixel Size.
        /// </summary>
        unsafe public double GetPixelSize()
        {
            return ((*conv)).GetPixelSize();
        }

        /// <summary>
        /// Sets the offset of the UnitConverter
        /// </summary>
        unsafe public void SetOffsetToPixels(double offset)
        {
            ((*conv)).SetOffsetToPixels ( offset);
            CheckError();
        }

        /// <summary>
        /// Gets the offset of the UnitConverter
        /// </summary>
        unsafe public double GetOffsetToPixels()
        {
            return ((*conv)).GetOffsetToPixels();
        }

#if CODE_ANALYSIS
        [HandleProcessCorruptedStateExceptions]
#endif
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
    }
}
