/*
 * The data half of MeasurementElement: the surface, intensity and data attributes of one stored
 * measurement. Reading fills the caller's matrices (restricted to a window when one is given);
 * storing takes copies of the caller's windows.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Analysis.Core.StandIn;
using CoreStorage = Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class MeasurementElement
    {
        /// <summary>
        /// The base constructor receives the pointer as a DataElement, which stores and registers
        /// it; core keeps the typed pointer that Measurement reads.
        /// </summary>
        internal MeasurementElement(CoreStorage.MeasurementElement* core)
            : base((CoreStorage.DataElement*)core)
        {
            this.core = core;
        }

        private StoredMeasurement Measurement
        {
            get
            {
                // Every data member goes through this property, so each one throws
                // ObjectDisposedException once core is null.
                if (core == null) throw new ObjectDisposedException("Ellalin.Metrology.Analysis.Interop.Storage.MeasurementElement");
                // DataFiler builds the StoredElement with the file's own StoredMeasurement, so the
                // element and its file share one object, and Store changes what Close later
                // writes.
                return Native.State<StoredElement>(core).Measurement;
            }
        }

        public bool HasSurface { get { return Measurement.Surface != null; } }

        /// <summary>Copies the stored data attributes into context.</summary>
        public void GetDataContext(DataContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            // The values are set one by one and context is not cleared first, so names already in
            // context are overwritten and all other names are kept.
            foreach (var kv in Measurement.Attributes) context.DataAttributes.SetData(kv.Key, kv.Value);
        }

        public void ReadSurface(DoubleMatrix2D surface, Window2D window)
        {
            if (surface == null) throw new ArgumentNullException("surface");
            StoredGrid g = Measurement.Surface;
            if (g == null) throw new StorageException("The measurement holds no surface.", null, StorageCore.FileError);
            // A missing surface throws StorageException with FileError rather than leaving the
            // matrix untouched. A null window is passed on as null.
            StorageCore.Load(g, surface.GetInternalMat(), window == null ? null : window.GetInternalWindow2D());
        }

        public void ReadIntensity(IntMatrix2D intensity, Window2D window)
        {
            if (intensity == null) throw new ArgumentNullException("intensity");
            StoredGrid g = Measurement.Intensity;
            if (g == null) throw new StorageException("The measurement holds no intensity.", null, StorageCore.FileError);
            StorageCore.Load(g, intensity.GetInternalMat(), window == null ? null : window.GetInternalWindow2D());
        }

        public void ReadFrameBuffer(FrameBuffer frameBuffer, Window2D window)
        {
            if (frameBuffer == null) throw new ArgumentNullException("frameBuffer");
            // A stored measurement has one intensity grid, and it is loaded here at Resolution16.
            // A measurement saved with an IntWindow2D can therefore be read back as a frame
            // buffer.
            StoredGrid g = Measurement.Intensity;
            if (g == null) throw new StorageException("The measurement holds no intensity frame.", null, StorageCore.FileError);
            StorageCore.Load(g, frameBuffer.InternalFrameBuffer, (int)ElementRes.Resolution16, window == null ? null : window.GetInternalWindow2D());
        }

        /// <summary>Stores surface and intensity (either may be null) and the attributes of context.</summary>
        public void Store(DoubleWindow2D surface, IntWindow2D intensity, DataContext context)
        {
            // Both grids are replaced, so passing null for either one removes whatever was stored
            // there before.
            StoredMeasurement m = Measurement;
            m.Surface = surface == null ? null : StorageCore.Grid(surface.GetInternalWin());
            m.Intensity = intensity == null ? null : StorageCore.Grid(intensity.GetInternalWin());
            StoreContext(m, context);
        }

        public void Store(DoubleWindow2D surface, FrameBuffer frameBuffer, DataContext context)
        {
            StoredMeasurement m = Measurement;
            m.Surface = surface == null ? null : StorageCore.Grid(surface.GetInternalWin());
            // The frame buffer goes into the same Intensity slot that ReadIntensity and
            // ReadFrameBuffer both read.
            m.Intensity = frameBuffer == null ? null : StorageCore.Grid(frameBuffer.InternalFrameBuffer);
            StoreContext(m, context);
        }

        /// <summary>Stores surface and intensity, taking the attributes of another element.</summary>
        public void Store(DoubleWindow2D surface, IntWindow2D intensity, MeasurementElement attributesFrom)
        {
            // ContextOf runs before Store clears the attributes, so passing this element itself as
            // attributesFrom keeps its own attributes. A null attributesFrom gives a null context,
            // which removes all attributes.
            Store(surface, intensity, ContextOf(attributesFrom));
        }

        public void Store(DoubleWindow2D surface, FrameBuffer frameBuffer, MeasurementElement attributesFrom)
        {
            Store(surface, frameBuffer, ContextOf(attributesFrom));
        }

        private static DataContext ContextOf(MeasurementElement element)
        {
            if (element == null) return null;
            // Only the property bag is filled; GetUnmanaged is never called, so no native context
            // is created.
            var context = new DataContext();
            element.GetDataContext(context);
            return context;
        }

        private static void StoreContext(StoredMeasurement m, DataContext context)
        {
            // Clearing first makes the stored attributes match context exactly. For example,
            // stored {A, B} and context {B, C} give stored {B, C}, and a null context leaves none.
            m.Attributes.Clear();
            if (context == null) return;
            // Each value is added as it is held in the bag, with no conversion.
            foreach (string name in context.DataAttributes.Names) m.Attributes.Add(new KeyValuePair<string, object>(name, context.DataAttributes.GetData(name)));
        }
    }
}
