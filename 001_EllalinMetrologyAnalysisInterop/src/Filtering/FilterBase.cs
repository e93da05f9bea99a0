/*
 * Applies a native filter to an integer or double grid. Each Filter overload checks its arguments,
 * calls native code and throws the filter's last error as an exception.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class FilterBase : IDisposable
    {
        protected Ellalin.Metrology.Analysis.Core.Filtering.FilterBase* baseFilter;
        /// <summary>
        /// Stores the native filter pointer supplied by the caller unchanged. Derived classes reach
        /// it through the protected field.
        /// </summary>
        public FilterBase(Ellalin.Metrology.Analysis.Core.Filtering.FilterBase* @base)
        {
            baseFilter = @base;
        }
        /// <summary>
        /// Virtual so derived filters can replace this call. A null matrix throws
        /// NullReferenceException and a null native filter throws ObjectDisposedException, both
        /// before native code runs.
        /// </summary>
        public virtual void Filter(IntWindow2D matrix)
        {
            if (null == matrix)
                throw new NullReferenceException("matrix reference is null");
            if (baseFilter == null)
                throw new ObjectDisposedException("this", "Filter has already been disposed.");
            Ellalin.Metrology.Analysis.Core.Filtering.interop.Filter(baseFilter, matrix.GetInternalWin());
            if (!baseFilter->GetLastError().Success())
                throw baseFilter->GetLastError().CreateException();
        }
        public virtual void Filter(DoubleWindow2D matrix)
        {
            if (null == matrix)
                throw new NullReferenceException("matrix reference is null");
            if (baseFilter == null)
                throw new ObjectDisposedException("this", "Filter has already been disposed.");
            Ellalin.Metrology.Analysis.Core.Filtering.interop.Filter(baseFilter, matrix.GetInternalWin());
            if (!baseFilter->GetLastError().Success())
                throw baseFilter->GetLastError().CreateException();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
