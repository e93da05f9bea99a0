/*
 * Wraps a native core value extrapolator and exposes its ExtrapolationValue as a read/write double
 * forwarded through BindingFcns. GetInternalValueExtrapolator gives other interop code the raw
 * pointer. It throws ObjectDisposedException once Dispose has cleared that pointer. Dispose nulls
 * the pointer before handing on to the base class, so later accessor calls throw rather than
 * return a stale pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

// Disable XML comment warnings
#pragma warning disable 1591

namespace Ellalin.Metrology.Analysis.Interop
{
    public partial class ArrayValueExtrapolator : ArrayExtrapolatorBase
    {
        #region INTERNAL DATA

        protected unsafe Ellalin.Metrology.Analysis.Core.ArrayValueExtrapolator* extrapolator;

		#endregion

        #region PUBLIC PROPERTIES

        public double ExtrapolationValue
        {
            get
            {
                unsafe
                {
	                return BindingFcns.ArrayValueExtrapolator_GetExtrapolationValue(extrapolator);
                }
            }
            set
            {
                unsafe
                {
	                BindingFcns.ArrayValueExtrapolator_SetExtrapolationValue(extrapolator,value);
                }
            }
        }

		#endregion

        #region INTERNAL ACCESS
        public unsafe Ellalin.Metrology.Analysis.Core.ArrayValueExtrapolator* GetInternalValueExtrapolator()
        {
            if (extrapolator == null)
            {
                throw new ObjectDisposedException("ArrayPolyFitter has already been disposed.");
            }
	        return extrapolator;
        }
        #endregion INTERNAL ACCESS

        #region IDISPOSABLE IMPLEMENTATION

        [HandleProcessCorruptedStateExceptionsAttribute]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            try
            {
                unsafe
                {
                    // The pointer is cleared before base.Dispose runs, so the object already
                    // reports itself disposed if the base cleanup throws. The finally block still
                    // runs that base cleanup.
                    extrapolator = null;
                }
                return;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

    }
}
