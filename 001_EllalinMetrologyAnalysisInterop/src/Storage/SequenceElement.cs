/*
 * Holds a pointer to the core SequenceElement as a DataElement subclass and exposes it through
 * CoreObject, adding no reading methods of its own. Disposal clears the pointer and then passes on
 * to DataElement's disposal inside a finally.
 */
using Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class SequenceElement : DataElement
    {
        private Ellalin.Metrology.Analysis.Core.Storage.SequenceElement* core;

        /// <summary>
        /// Only clears the field, so CoreObject returns null once the element is disposed or
        /// finalized.
        /// </summary>
        private void DisposeCore()
        {
            if (core != null)
            {
                core = null;
            }
        }

        private void FinalizeCore()
        {
            if (core != null)
            {
                core = null;
            }
        }

        public Ellalin.Metrology.Analysis.Core.Storage.SequenceElement* CoreObject
        {
            get
            {
                return core;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeCore();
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
