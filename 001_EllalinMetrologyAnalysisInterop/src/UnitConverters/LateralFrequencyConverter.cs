#define CODE_ANALYSIS
using System;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Ellalin.Metrology.Analysis.Core.UnitConverters;
using Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop.UnitConverters
{
    ///<summary>
    ///This class contains all off the logic required to convert Lateral frequency units
    ///to and from MicrometersEachPixel and Cycles/Meter. This converter also contains the
    ///additional method- LateralResIsValid.
    ///</summary>
    [Serializable()]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public class LateralFrequencyConverter : UnitConverter
    {
        ///<summary>
        ///Pointer to the native code unmanaged object instance
        ///This class does not own the conv pointer and it does not
        ///delete but it does keep it alive.
        ///</summary>
        unsafe Core.UnitConverters.LateralFrequencyConverter* conv;

        ///<summary>
        ///Returns flag value to indicate invalid lateral resolution.
        ///</summary>
        public static double InvalidLateralRes;

        internal unsafe LateralFrequencyConverter(LateralScanningLogic logic, ManagerRecord* module)
            : base(module)
        {
            conv = NativeMethods.IntfConvLateralFrequencyCreate(logic, module);
        }

        ///<summary>
        ///Returns or Sets lateral resolution
        ///</summary>
        public unsafe Double LateralRes
        {
            get
            {
                if (manager == null)
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                return NativeMethods.IntfConvLateralFrequencyGetLateralRes(conv);
            }

            set
            {
                if (manager == null)
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                NativeMethods.IntfConvLateralFrequencySetLateralRes(conv, value);
            }
        }

        ///<summary>
        ///Returns if lateral resolution is currently valid.
        ///</summary>
        public unsafe bool LateralResIsValid
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                return NativeMethods.IntfConvLateralFrequencyisLateralResValid(conv);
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
