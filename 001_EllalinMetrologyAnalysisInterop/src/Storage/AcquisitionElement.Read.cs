/*
 * The read half of AcquisitionElement: acquisition data is read by the native storage core,
 * which is not present.
 */
using System;
using CoreStorage = Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class AcquisitionElement
    {
        /// <summary>
        /// The base constructor gets the same pointer cast to the DataElement type, so DataElement
        /// keeps and registers it as this wrapper's native object, while core keeps the typed
        /// acquisition pointer.
        /// </summary>
        internal AcquisitionElement(CoreStorage.AcquisitionElement* core) : base((CoreStorage.DataElement*)core)
        {
            this.core = core;
        }

        /// <summary>
        /// Each read calls NotPresent first, which throws a StorageException naming the data kind;
        /// no argument is checked or filled, so even null arguments raise that exception instead of
        /// ArgumentNullException.
        /// </summary>
        public void ReadFrameBuffer(FrameBuffer frameBuffer, ElementRes minimumElementRes, Window2D window) { NotPresent("frame buffer"); }
        public void ReadContrast(IntMatrix2D data, Window2D window) { NotPresent("contrast"); }
        public void ReadDispersionRegionMap(IntMatrix2D data, Window2D window) { NotPresent("dispersion region map"); }
        public void ReadMask(IntMatrix2D data, Window2D window) { NotPresent("mask"); }
        public void ReadPeakFrame(IntMatrix2D data, Window2D window) { NotPresent("peak frame"); }
    }
}
