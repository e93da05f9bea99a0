/*
 * An open measurement data file: it tells which data elements it holds and hands them out. It is
 * created by DataFilerFactory.Open and closes the native filer when disposed.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;
using CoreStorage = Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    /// <summary>An open data file.</summary>
    public unsafe class DataFiler : IDisposable
    {
        private CoreStorage.DataFiler* core;

        private DataFiler(CoreStorage.DataFiler* core)
        {
            this.core = core;
        }

        ~DataFiler()
        {
            Dispose(false);
        }

        internal static DataFiler Create(CoreStorage.DataFiler* core)
        {
            return core == null ? null : new DataFiler(core);
        }

        public CoreStorage.DataFiler* CoreObject { get { return core; } }

        private StoredFile File
        {
            get
            {
                if (core == null) throw new ObjectDisposedException("DataFiler has already been disposed.");
                return StorageCore.FileOf(core);
            }
        }

        /// <summary>The file's path.</summary>
        public string FileName { get { return File.Path; } }

        /// <summary>True when the file holds an element of category.</summary>
        public bool ContainsDataElement(DataElementCategory category)
        {
            return category == DataElementCategory.Measurement && File.Measurement != null;
        }

        /// <summary>The element of category, or null when the file holds none.</summary>
        public DataElement GetDataElement(DataElementCategory category)
        {
            if (!ContainsDataElement(category)) return null;
            StoredFile file = File;
            var element = Native.New<CoreStorage.MeasurementElement>(new StoredElement { File = file, Measurement = file.Measurement });
            return new MeasurementElement(element);
        }

        /// <summary>Adds a measurement element to a file opened for writing.</summary>
        public MeasurementElement CreateMeasurementElement()
        {
            StoredFile file = File;
            if (file.Access == (int)DataFilerAccess.Read) throw new StorageException("The file is open for reading only.");
            file.Measurement = new StoredMeasurement();
            var element = Native.New<CoreStorage.MeasurementElement>(new StoredElement { File = file, Measurement = file.Measurement });
            return new MeasurementElement(element);
        }

        /// <summary>Writes the file when it was opened for writing and closes it.</summary>
        public void Close()
        {
            if (core == null) return;
            StoredFile file = StorageCore.FileOf(core);
            if (file.Access != (int)DataFilerAccess.Read) file.Write();
            Dispose();
        }

        protected virtual void Dispose(bool disposing)
        {
            CoreStorage.DataFiler* c = core;
            core = null;
            if (c != null) Native.Free(c);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
