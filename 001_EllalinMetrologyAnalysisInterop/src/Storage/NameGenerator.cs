/*
 * Turns a core NameGenerator pointer into a managed NameGenerator, returning whatever wrapper
 * ManagedReferenceSource.Create yields for it and constructing a new one only when that yields
 * null.
 */
using Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class NameGenerator : ManagedReferenceSource
    {
        private Ellalin.Metrology.Analysis.Core.Storage.NameGenerator* core;
        /// <summary>
        /// A null pointer gives null rather than a wrapper, so callers must check the result before
        /// use.
        /// </summary>
        internal unsafe static NameGenerator Create(Ellalin.Metrology.Analysis.Core.Storage.NameGenerator* core)
        {
            NameGenerator value = null;
            if ((long)core != 0L)
            {
                value = (NameGenerator)ManagedReferenceSource.Create((ManagedReferenceHolder*)core);
                if (value == null)
                {
                    value = new NameGenerator(core);
                }
            }
            return value;
        }

        public Ellalin.Metrology.Analysis.Core.Storage.NameGenerator* CoreObject
        {
            get
            {
                return core;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal and finalization take the same cleanup path here; only the flag passed to
            // ManagedReferenceSource differs.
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
