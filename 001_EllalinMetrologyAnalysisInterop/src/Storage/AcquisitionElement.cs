/*
 * Holds a pointer to the core AcquisitionElement alongside the DataElement it extends, and exposes
 * it through CoreObject. Adds short read overloads that forward to fuller ones, passing a null
 * window and, for frame buffers, Resolution8 as the default minimum element resolution. Disposal
 * clears this level's pointer first and then runs DataElement's disposal, so after Dispose,
 * CoreObject returns null.
 */
using Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class AcquisitionElement : DataElement
    {
        private Ellalin.Metrology.Analysis.Core.Storage.AcquisitionElement* core;

        /// <summary>
        /// Only clears the field, and FinalizeCore does the same, so either path leaves CoreObject
        /// returning null afterwards.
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

		public Ellalin.Metrology.Analysis.Core.Storage.AcquisitionElement* CoreObject => core;

		public void ReadContrast(IntMatrix2D data) => ReadContrast(data, window: null);
		public void ReadDispersionRegionMap(IntMatrix2D data) => ReadDispersionRegionMap(data, window: null);
		/// <summary>
		/// Leaving out the resolution means Resolution8, and leaving out the window passes null, so
		/// the bare form below reads with both defaults.
		/// </summary>
		public void ReadFrameBuffer(FrameBuffer frameBuffer, Window2D window) => ReadFrameBuffer(frameBuffer, ElementRes.Resolution8, window);
		public void ReadFrameBuffer(FrameBuffer frameBuffer, ElementRes minimumElementRes) => ReadFrameBuffer(frameBuffer, minimumElementRes, window: null);
		public void ReadFrameBuffer(FrameBuffer frameBuffer) => ReadFrameBuffer(frameBuffer, ElementRes.Resolution8, window: null);
		public void ReadMask(IntMatrix2D data) => ReadMask(data, window: null);
		public void ReadPeakFrame(IntMatrix2D data) => ReadPeakFrame(data, window: null);

        protected override void Dispose(bool disposing)
        {
            // The finally makes the base class clean up even if clearing this level's state
            // throws, and the disposing flag is handed on unchanged.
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
