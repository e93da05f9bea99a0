#define CODE_ANALYSIS
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    /// <summary>
    /// UnitConverter for linear units like mm
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public partial class LinearConverter : UnitConverter
    {

        /// <summary>
        /// Destructor
        /// </summary>
        ~LinearConverter()
        {
            Dispose(false);
        }

        unsafe private Ellalin.Metrology.Analysis.Core.UnitConverters.LinearConverter* conv;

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
