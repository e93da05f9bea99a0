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
    ///This class contains all off the logic required to convert Motor jerk units
    ///to and from Millimeters/Second^3 and OpticalRadians/Second^3.
    ///</summary>
    [Serializable()]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public partial class MotorJerkConverter : UnitConverter
    {
        ///<summary>
        ///Pointer to the native code unmanaged object instance
        ///This class does not own the conv pointer and it does not
        ///delete but it does keep it alive.
        ///</summary>
        unsafe Core.UnitConverters.MotorJerkConverter* conv;

        internal unsafe MotorJerkConverter(VerticalScanningLogic logic, ManagerRecord* module)
            : base(module)
        {
            conv = NativeMethods.IntfConvMotorJerkCreate(logic, module);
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
                return NativeMethods.IntfConvMotorJerkGetScaleFactor(conv);
            }

            set
            {
                if (manager == null)
                    throw new ObjectDisposedException("UnitConverter has already been disposed.");
                NativeMethods.IntfConvMotorJerkSetScaleFactor(conv, value);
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
