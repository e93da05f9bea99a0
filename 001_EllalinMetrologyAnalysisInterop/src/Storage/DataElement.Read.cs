/*
 * The construction and read half of DataElement: an element wraps its native object and is the
 * one wrapper of it. Named data of other element kinds is read by the native storage core, which
 * is not present.
 */
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;
using CoreStorage = Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class DataElement
    {
        protected DataElement(CoreStorage.DataElement* core)
        {
            this.core = core;
            Register(core);
        }

        public void ReadData(string name, IntMatrix2D data, Window2D window) { NotPresent(name); }

        public void ReadData(string name, DoubleMatrix2D data, Window2D window) { NotPresent(name); }

        public void ReadData(string name, FrameBuffer data, ElementRes minimumElementRes, Window2D window) { NotPresent(name); }

        protected static void NotPresent(string what)
        {
            throw new StorageException(Native.NotPresentMessage + " (" + what + ")", null, Native.NotPresentCode);
        }
    }
}
