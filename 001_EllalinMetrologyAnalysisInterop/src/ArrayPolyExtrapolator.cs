/*
 * Wraps a native core polynomial extrapolator in a managed class derived from
 * ArrayExtrapolatorBase. FitType and FitSize pass straight through to BindingFcns calls on the
 * held native pointer. FitType is cast between the managed and core surface-type enums in each
 * direction. GetInternalPolyExtrapolator hands the raw pointer to other interop code and throws
 * ObjectDisposedException once the pointer is null. Dispose does no work of its own and defers
 * entirely to the base class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

// Disable XML comment warnings
#pragma warning disable 1591

namespace Ellalin.Metrology.Analysis.Interop
{
    public partial class ArrayPolyExtrapolator : ArrayExtrapolatorBase
    {
        #region INTERNAL DATA

        /// <summary>
        /// Native object that every property and accessor here forwards to. A null value is what
        /// GetInternalPolyExtrapolator treats as disposed.
        /// </summary>
        protected unsafe Ellalin.Metrology.Analysis.Core.ArrayPolyExtrapolator* extrapolator;

		#endregion

        #region PUBLIC PROPERTIES
        public ArrayPolyFitter.SurfType FitType
        {
            get
            {
                unsafe
                {
	                // The core value is cast to ArrayPolyFitter.SurfType by number, so both enums
	                // must keep matching numeric values.
	                return (ArrayPolyFitter.SurfType)BindingFcns.ArrayPolyExtrapolator_GetSurfTypeProperty(extrapolator);
                }
            }
            set 
            {
                unsafe
                {
	                BindingFcns.ArrayPolyExtrapolator_SetSurfTypeProperty(extrapolator,(Core.ArrayPolyFitter.SurfType)value);
                }
            }
        }

        public int FitSize
        {
            get
            {
                unsafe
                {
	                return BindingFcns.ArrayPolyExtrapolator_GetFitSizeProperty(extrapolator);
                }
            }
            set 
            {
                unsafe
                {
	                BindingFcns.ArrayPolyExtrapolator_SetFitSizeProperty(extrapolator,value);
                }
            }
        }
        #endregion PUBLIC PROPERTIES

        #region INTERNAL ACCESS

        public unsafe Ellalin.Metrology.Analysis.Core.ArrayPolyExtrapolator* GetInternalPolyExtrapolator()
        {
            if (extrapolator == null)
            {
                throw new ObjectDisposedException("ArrayPolyExtrapolator has already been cleaned up.");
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
                // Returning from the try block still runs the finally block, so base.Dispose is
                // reached on every call.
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
