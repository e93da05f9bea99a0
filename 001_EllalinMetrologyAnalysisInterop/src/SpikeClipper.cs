/*
 * Holds the pointer to a native spike clipper and follows the standard dispose pattern.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class SpikeClipper : IDisposable 
    {
        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Private Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        private Core.SpikeClipper* clip;
        

        /// <summary> Releases all resources used by this object without 
        /// waiting for the garbage collector to invoke the finalize.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs before SuppressFinalize, so the finalizer stays registered if
            // cleanup throws.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    } /* class SpikeClipper */
} /* Ellalin.Metrology.Analysis.Interop namespace */
