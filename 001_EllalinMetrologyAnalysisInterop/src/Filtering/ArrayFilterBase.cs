/*
 * Wraps a pointer to a native array filter, forwards in-place filtering of a DoubleArray to native
 * code and turns any error the native filter records afterwards into a thrown exception. The same
 * pointer backs both filtering and GetInternalFilterBase, which treats a null pointer as the
 * disposed state. Dispose hands cleanup to Dispose(bool) and then suppresses finalization.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Filtering;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    /// <summary>
    /// This is the base class for the interop layer for core filters.  The interop layer for the core
    /// covers all of the filters with the same signature.
    /// </summary>
    public partial class ArrayFilterBase : IDisposable
    {
        /// <summary>
        /// Create a C# Interop instance wrapping an existing native ArrayFilterBase
        /// </summary>
        /// <param name="base">Native ArrayFilterBase (not owned by the C# instance)</param>
        public unsafe ArrayFilterBase(Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase* @base)
        {
            // No null check here, so a wrapper built from a null pointer looks disposed to
            // GetInternalFilterBase from the start.
            this.baseFilter = @base;
        }

        /// <summary>
        /// Filter the DoubleArray instance in place.
        /// This wraps core's ArrayFilterBase.Filter(vd&amp;)
        /// </summary>
        /// <param name="vector">The data to be filtered.  This may be 1 or 2 dimensions</param>
        public virtual unsafe void Filter(DoubleArray vector)
        {
            NativeMethods.Filter(this.baseFilter, vector.GetInternal());
            // The native call does not return its error; the check reads the filter's last-error
            // state, so it must follow the call directly.
            if (NativeMethods.HasError(NativeMethods.LastError(this.baseFilter)))
            {
                // The last error is read again to build the exception from the same recorded
                // error.
                throw NativeMethods.CreateError(NativeMethods.LastError(this.baseFilter));
            }
        }

        /// <summary>
        /// This is an escape hatch for near-term interop work.  It probably will not be available in the
        /// next major release of the toolkit, and will be removed eventually.
        /// </summary>
        /// <returns>native filter</returns>
        public unsafe Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase* GetInternalFilterBase()
        {
            // Copying the field to a local means the null test and the return use a single read of
            // it.
            Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase* filterBase = this.baseFilter;
            if (filterBase == null)
            {
                throw new ObjectDisposedException("ArrayFilterBase has already been disposed.");
            }
            return filterBase;
        }

        /// <summary>
        /// A pointer to the native filter
        /// </summary>
        protected unsafe Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase* baseFilter;

        /// <summary>
        /// Cleanup the interop wrapper object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is skipped because Dispose(true) has already run the cleanup.
            GC.SuppressFinalize(this);
        }
    }

}
