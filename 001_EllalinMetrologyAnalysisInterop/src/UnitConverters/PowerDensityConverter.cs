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
    ///This class contains all off the logic required to convert One-Dimensional Power Density units
    ///to and from Decibels and Fraction.
    ///</summary>
    [Serializable()]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public class PowerDensityConverter : UnitConverter
    {
        ///<summary>
        ///Pointer to the native code unmanaged object instance
        ///This class does not own the conv pointer and it does not
        ///delete but it does keep it alive.
        ///</summary>
        unsafe Core.UnitConverters.PowerDensityConverter* conv;

        internal unsafe PowerDensityConverter(VerticalScanningLogic logic, ManagerRecord* module)
            : base(module)
        {
            conv = NativeMethods.IntfConvPowerDensityCreate(logic, module);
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
