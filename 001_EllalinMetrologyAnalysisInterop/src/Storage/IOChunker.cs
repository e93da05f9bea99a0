/*
 * Turns a core IOChunker pointer into a managed IOChunker, handing back the wrapper
 * ManagedReferenceSource.Create yields for it when there is one and building a new one otherwise.
 */
using Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class IOChunker : ManagedReferenceSource
    {
        private Ellalin.Metrology.Analysis.Core.Storage.IOChunker* core;
        /// <summary>
        /// Returns null for a null pointer. The pointer is cast to ManagedReferenceHolder* for the
        /// lookup, and a non-null result of another type would throw InvalidCastException at the
        /// cast.
        /// </summary>
        internal unsafe static IOChunker Create(Ellalin.Metrology.Analysis.Core.Storage.IOChunker* core)
        {
            IOChunker value = null;
            if ((long)core != 0L)
            {
                value = (IOChunker)ManagedReferenceSource.Create((ManagedReferenceHolder*)core);
                if (value == null)
                {
                    value = new IOChunker(core);
                }
            }
            return value;
        }

        public Ellalin.Metrology.Analysis.Core.Storage.IOChunker* CoreObject
        {
            get
            {
                return core;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Both branches run the same cleanup step and differ only in the flag passed to the
            // base.
            if (disposing)
            {
                try
                {
                    FinalizeCore();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    FinalizeCore();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
