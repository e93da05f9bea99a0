/*
 * Wraps a native core descending peak-value comparer under PeakComparer. GetInternalValueComparer
 * returns the native pointer for other interop code and throws ObjectDisposedException when it is
 * null. Dispose adds nothing and defers to the base class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

// Disable XML comment warnings
#pragma warning disable 1591

namespace Ellalin.Metrology.Analysis.Interop
{
    public partial class PeakValueComparerDescending : PeakComparer
    {
        #region INTERNAL DATA

        protected unsafe Ellalin.Metrology.Analysis.Core.PeakValueComparerDescending* valueComparer;

		#endregion

        #region INTERNAL ACCESS

        public unsafe Ellalin.Metrology.Analysis.Core.PeakValueComparerDescending* GetInternalValueComparer()
        {
            if (valueComparer == null)
            {
                throw new ObjectDisposedException("PeakValueComparerDescending has already been disposed.");
            }
	        return valueComparer;
        }

        #endregion INTERNAL ACCESS

        #region IDISPOSABLE IMPLEMENTATION

        [HandleProcessCorruptedStateExceptionsAttribute]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            try
            {
                // The finally block still runs after this return, so base.Dispose is called on
                // every Dispose.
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
