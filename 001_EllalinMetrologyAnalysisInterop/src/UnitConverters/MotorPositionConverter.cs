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
    ///This class contains all off the logic required to convert Motor position units
    ///to and from Millimeters and OpticalRadians.
    ///</summary>
    [Serializable()]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public partial class MotorPositionConverter : UnitConverter
    {
        ///<summary>
        ///Pointer to the native code unmanaged object instance
        ///This class does not own the conv pointer and it does not
        ///delete but it does keep it alive.
        ///</summary>
        unsafe Core.UnitConverters.MotorPositionConverter* conv;

        internal unsafe MotorPositionConverter(VerticalScanningLogic logic, ManagerRecord* module)
            : base(module)
        {
            conv = NativeMethods.IntfConvMotorPositionCreate(logic, module);
        }

        ///<summary>
        ///Returns or Sets ScaleFactor
        ///</summary>
        public unsafe Double ScaleFactor
        {
            get
            {
                if (manager == null)
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                return NativeMethods.IntfConvMotorPositionGetScaleFactor(conv);
            }

            set
            {
                if (manager == null)
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                NativeMethods.IntfConvMotorPositionSetScaleFactor(conv, value);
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
