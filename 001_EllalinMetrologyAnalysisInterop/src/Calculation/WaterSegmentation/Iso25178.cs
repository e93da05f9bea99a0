/*
 * Owns a native Iso25178 object in unmanaged memory: the constructor allocates and initializes it,
 * and Dispose or the finalizer destroys it and frees the block. The pointer in iso is null after a
 * failed construction or after disposal. The release paths test it first, so a second release does
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

using Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.WaterSegmentation
{
    public partial class Iso25178 : IDisposable
    {
        /// <summary>
        /// Null either when construction failed or after disposal; the release paths check it
        /// before use.
        /// </summary>
        private unsafe Core.Calculation.WaterSegmentation.Iso25178* iso;
        
        private unsafe void CheckError()
        {
            if (srz_has_error(iso25178_get_error(iso)))
            {
                throw interop_error_get_exception(iso25178_get_error(iso));
            }
        }

        #region Constructors

        /// <summary>
        /// If new_iso25178 throws or returns null, the finally block frees the allocated block;
        /// otherwise ownership passes to iso.
        /// </summary>
        public unsafe Iso25178()
        {
            Core.Calculation.WaterSegmentation.Iso25178 * isotmp =
            (Core.Calculation.WaterSegmentation.Iso25178*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(Core.Calculation.WaterSegmentation.Iso25178));
            try
            {
                if (isotmp != null)
                {
                    iso = new_iso25178(isotmp);
                }
                else
                {
                    iso = null;
                }
            }
            // safeguard against .net exceptions 
            finally
            {
                if (iso == null)
                { System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)isotmp); }
            }


        }
        #endregion

        /// <summary>
        /// Runs only if Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~Iso25178()
        {
            Dispose(false);
        }

        private unsafe void DestroyNative()
        {
            Core.Calculation.WaterSegmentation.Iso25178 * isoPtr = iso;
            if (isoPtr != null)
            {
                delete_iso25178(isoPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)isoPtr);
                iso = null;
            }
        }

        /// <summary>
        /// Destroys before freeing, then nulls iso so no later path reuses the released pointer.
        /// </summary>
        private unsafe void FinalizeNative()
        {
            Core.Calculation.WaterSegmentation.Iso25178 * isoPtr = iso;
            if (isoPtr != null)
            {
                delete_iso25178(isoPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)isoPtr);
                iso = null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all managed and unmanaged resources owned by this instance.
        /// </summary>
        /// <param name="disposing">Dispose managed resource if true.</param>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Managed disposal performs the same destroy-then-free sequence directly and always
            // clears iso afterwards.
            if (disposing)
            {
                Core.Calculation.WaterSegmentation.Iso25178 * isoPtr = iso;
                if (isoPtr != null)
                {
                    delete_iso25178(isoPtr);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)isoPtr);
                }
                iso = null;
            }
            else
            {
                FinalizeNative();
            }
        }

        /// <summary>
        /// Releases all managed and unmanaged resources owned by this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs first; SuppressFinalize is reached only when it returns normally.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
