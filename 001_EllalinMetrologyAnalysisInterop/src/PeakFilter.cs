/*
 * Wraps a native peak filter that works on a peak list. Filter unwraps the list, hands it to the
 * native filter routine, then reads the filter's own status and throws when Module1.dod reports
 * true. Derived wrappers reach the same native filter through the protected pointer set by the
 * constructor.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// This class creates at the minimum a base peak filter, which uses no processing
    /// (pass-thru).
    /// </summary>
    public unsafe partial class PeakFilter : IDisposable
    {
        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Protected Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        protected Core.PeakFilter* baseFilter;

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Protected Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Class Constructor.</summary>
        /// <param name="base">Pointer to the native filter.</param>
        protected PeakFilter(Core.PeakFilter* @base)
        {
            // The constructor is protected, so instances come from derived wrappers that create
            // and supply the native filter.
            baseFilter = @base;
        }

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Public Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Filters the given list of peaks.</summary>
        /// <param name="list">List of peaks.</param>
        public virtual void Filter(PeakInfoList list)
        {
            // list.GetInternal throws ObjectDisposedException for a disposed list before the
            // native call. The status checked afterwards belongs to the filter, not the list.
            Module1.fcz(baseFilter, list.GetInternal());
            if (Module1.dod(Module1.ect(baseFilter)))
            {
                throw Module1.cuw(Module1.ect(baseFilter));
            }
        } /* Filter() */

        /// <summary>Access to the base filter native pointer.</summary>
        /// <returns>Pointer to wrapped native class.</returns>
        public Core.PeakFilter* GetInternalBaseFilter()
        {
            Core.PeakFilter* tmp = baseFilter;
            // A null pointer is reported as disposal rather than being handed to native code.
            if (null == tmp)
            {
                throw new ObjectDisposedException(
                    "PeakFilter has already been disposed.");
            }

            return tmp;
        }

        /// <summary>Releases all managed and umnmanged resources.</summary>
        public void Dispose()
        {
            // Dispose(true) runs before SuppressFinalize, so the finalizer stays registered if
            // cleanup throws.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    } /* class PeakFilter */
} /* Ellalin.Metrology.Analysis.Interop namespace*/
