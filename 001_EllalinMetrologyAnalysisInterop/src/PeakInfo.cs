/*
 * Wraps one native peak record in a managed object. The constructor stores the pointer,
 * PeakLocation reads and writes the first double at that address, and GetInternal hands the
 * pointer to the list and stats wrappers. Disposal deletes the native record only when the owner
 * flag is set, then clears the pointer. After that, GetInternal throws ObjectDisposedException.
 * The explicit and finalizer paths both run the same check, delete and clear steps, so calling
 * Dispose twice is harmless.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// This structure contains all relevant information pertaining to a
    /// located peak in a one dimensional data vector.
    /// </summary>
    public unsafe class PeakInfo : IDisposable
    {
        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Protected Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        protected Core.PeakInfo* peakInfo;
        /// <summary>Flag indicating if this wrapper owns the object pointed to.</summary>
        protected bool owner;

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Public Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Class Constructor.</summary>
        /// <param name="info">Pointer to the native peak info.</param>
        public PeakInfo(Core.PeakInfo* info)
        {
            // Only the pointer is recorded. This constructor leaves owner at its default of false,
            // so cleanup leaves the native record to whoever created it.
            peakInfo = info;
        }

        /// <summary>
        /// Cleans up the native resources consumed by this object.
        /// </summary>
        private void CleanupNative()
        {
            // Copying into a local lets the null test and the delete act on one value. Nulling the
            // field afterwards makes a second cleanup skip the block and makes GetInternal report
            // the object as disposed.
            Core.PeakInfo* info = peakInfo;
            if (null != info && owner)
            {
                Module1.delete(info);
                peakInfo = null;
            }
        } /* CleanupNative() */

        /// <summary>
        /// Cleans up the unmanaged resources consumed by this object
        /// when invoked by the finalizer method.
        /// </summary>
        private void CleanupNativeByFinalizer()
        {
            // Same steps as CleanupNative, so the finalizer and Dispose paths behave the same for
            // an owned record.
            Core.PeakInfo* info = peakInfo;
            if (null != info && owner)
            {
                Module1.delete(info);
                peakInfo = null;
            }

        } /* CleanupNativeByFinalizer() */

        /// <summary>
        /// Gets and sets the peak location for this peak. This property uses
        /// the pixel index as its unit of measure.
        /// </summary>
        public double PeakLocation
        {
            get
            {
                // The peak pointer is cast to a double pointer and dereferenced, so the value is
                // the first eight bytes of the native record. The setter below writes to that same
                // address.
                return *(double*)peakInfo;
            }
            set
            {
                *(double*)peakInfo = value;
            }
        }

        /// <summary>Provides access to the internal pointer to this class.</summary>
        /// <returns>The native pointer .</returns>
        public Core.PeakInfo* GetInternal()
        {
            Core.PeakInfo* tmp = peakInfo;
            // A null pointer here means cleanup has already run, so callers never receive a null
            // native address from this method.
            if (null == tmp)
            {
                throw new ObjectDisposedException("PeakInfo has already been disposed.");
            }

            return tmp;
        } 

        /// <summary>Performs work needed to clean up used resources.</summary>
        /// <param name="disposing">Flag indicating if called from IDispose.Dispose</param>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // disposing is true when called from Dispose() and false when called from a finalizer.
            // Both branches run the same delete-and-clear logic.
            if (disposing)
            {
                CleanupNative();
            }
            else
            {
                CleanupNativeByFinalizer();
            }
        } /* Dispose() */

        /// <summary>
        /// Releases all resources used by this object without waiting 
        /// for the garbage collector to invoke the finalize.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector not to finalize this object, because the native record
            // has already been handled by Dispose(true).
            GC.SuppressFinalize(this);
        }
    } /* class PeakInfo */
} /* Ellalin.Metrology.Analysis.Interop namespace*/
