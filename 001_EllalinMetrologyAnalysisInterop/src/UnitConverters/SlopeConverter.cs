#define CODE_ANALYSIS
using System;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using Ellalin.Metrology.Analysis.Core.UnitConverters;
using Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    ///<summary>
    ///This class contains all off the logic required to convert Slope units
    ///to and from Waves/Meter, Gradians, Degrees, and Radians.
    ///</summary>
    [Serializable()]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public class SlopeConverter : UnitConverter
    {
        ///<summary>
        ///Pointer to the native code unmanaged object instance
        ///This class does not own the conv pointer and it does not
        ///delete but it does keep it alive.
        ///</summary>
        unsafe Core.UnitConverters.SlopeConverter* conv;

        internal unsafe SlopeConverter(VerticalScanningLogic logic, ManagerRecord* module)
            : base(module)
        {
            conv = NativeMethods.IntfConvSlopeCreate(logic, module);
        }

        ///<summary>
        ///Returns the instrument defined Intferferometer-Scale factor.
        ///</summary>
        public unsafe Double IntfScaleFactor
        {
            get
            {
                if (manager == null)
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                return NativeMethods.IntfConvSlopeGetIntfScaleFactor(conv);
            }
        }

        ///<summary>
        ///Returns the instrument defined Objective Obliquity Factor.
        ///</summary>
        public unsafe Double ObliquityFactor
        {
            get
            {
                if (manager == null)
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                return NativeMethods.IntfConvSlopeGetObliquityFactor(conv);
            }
        }

        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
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
