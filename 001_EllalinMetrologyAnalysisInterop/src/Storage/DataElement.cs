/*
 * Base of the element wrappers: holds a pointer to the core DataElement, exposes it through
 * CoreObject, and offers ReadData overloads that read a named item into an integer matrix, double
 * matrix or frame buffer. A null window and Resolution8 are filled in when the caller leaves them
 * out. Subclasses clear their own pointer before calling into this class's Dispose, which clears
 * this one and then passes on to ManagedReferenceSource.
 */
using Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class DataElement : ManagedReferenceSource
    {
        private Ellalin.Metrology.Analysis.Core.Storage.DataElement* core;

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

		public Ellalin.Metrology.Analysis.Core.Storage.DataElement* CoreObject => core;

		public void ReadData(string name, IntMatrix2D data) => ReadData(name, data, window: null);
		/// <summary>
		/// A FrameBuffer read that gives no minimum resolution uses Resolution8, here and in the
		/// bare form two lines down.
		/// </summary>
		public void ReadData(string name, FrameBuffer data, Window2D window) => ReadData(name, data, ElementRes.Resolution8, window);
		public void ReadData(string name, FrameBuffer data, ElementRes minimumElementRes) => ReadData(name, data, minimumElementRes, window: null);
		public void ReadData(string name, FrameBuffer data) => ReadData(name, data, ElementRes.Resolution8, window: null);
		public void ReadData(string name, DoubleMatrix2D data) => ReadData(name, data, window: null);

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
                    // In a finally so ManagedReferenceSource still disposes if clearing the
                    // pointer throws.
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
