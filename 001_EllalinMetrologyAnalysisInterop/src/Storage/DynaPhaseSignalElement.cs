/*
 * Holds a pointer to the core DynaPhaseSignalElement and exposes five presence checks, each as an
 * indexer object keyed by DynaPhaseDataType, so callers write HasPhaseMap[type] and get the answer
 * of the matching GetHas method for that type. Each check object is built on first access and kept
 * in a field for later reads. ConvertPrefix maps the interop enums onto the core enums by numeric
 * cast, and disposal clears this pointer before handing on to DataElement.
 */
using System;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class DynaPhaseSignalElement : DataElement
    {
        /// <summary>
        /// Wraps a delegate so a property can offer bracket syntax; the indexer calls the delegate
        /// on every read and caches no answers.
        /// </summary>
        public class HasIndexer
        {
            private GetHasFunction func;

            internal HasIndexer(GetHasFunction func)
            {
                this.func = func;
                // The field is assigned before this check, but the throw still stops construction,
                // so no instance ever holds a null delegate.
                if (func == null)
                {
                    throw new ArgumentNullException("func");
                }
            }

            public bool this[DynaPhaseDataType prefix] => func(prefix);
        }

        /// <summary>
        /// U1 marshals the bool return as a single byte when this delegate is called across to
        /// unmanaged code.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool GetHasFunction(DynaPhaseDataType prefix);

        private Ellalin.Metrology.Analysis.Core.Storage.DynaPhaseSignalElement* core;
        /// <summary>
        /// Each of these stays null until the matching Has property is first read.
        /// </summary>
        private HasIndexer acquisitionMaskIndexer;
        private HasIndexer frameBufferIndexer;
        private HasIndexer phaseMapIndexer;
        private HasIndexer quadrantCheckIndexer;
        private HasIndexer syntheticNullIndexer;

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

        public Ellalin.Metrology.Analysis.Core.Storage.DynaPhaseSignalElement* CoreObject
        {
            get
            {
                return core;
            }
        }

        public HasIndexer HasAcquisitionMask
        {
            get
            {
                // The first read builds the indexer, and later reads return the same object.
                if (acquisitionMaskIndexer == null)
                {
                    acquisitionMaskIndexer = new HasIndexer(GetHasAcquisitionMask);
                }
                return acquisitionMaskIndexer;
            }
        }

        public HasIndexer HasFrameBuffer
        {
            get
            {
                if (frameBufferIndexer == null)
                {
                    frameBufferIndexer = new HasIndexer(GetHasFrameBuffer);
                }
                return frameBufferIndexer;
            }
        }

        public HasIndexer HasPhaseMap
        {
            get
            {
                if (phaseMapIndexer == null)
                {
                    phaseMapIndexer = new HasIndexer(GetHasPhaseMap);
                }
                return phaseMapIndexer;
            }
        }

        public HasIndexer HasQuadrantCheck
        {
            get
            {
                if (quadrantCheckIndexer == null)
                {
                    quadrantCheckIndexer = new HasIndexer(GetHasQuadrantCheck);
                }
                return quadrantCheckIndexer;
            }
        }

        public HasIndexer HasSyntheticNull
        {
            get
            {
                if (syntheticNullIndexer == null)
                {
                    syntheticNullIndexer = new HasIndexer(GetHasSyntheticNull);
                }
                return syntheticNullIndexer;
            }
        }

        /// <summary>
        /// A plain enum cast keeps the numeric value, so the mapping holds only while both enums
        /// share values; an out-of-range value passes through unchanged rather than throwing.
        /// </summary>
        private static Ellalin.Metrology.Analysis.Core.Storage.DynaPhaseSignalElement.DataPrefix ConvertPrefix(DynaPhaseDataType prefix)
        {
            return (Ellalin.Metrology.Analysis.Core.Storage.DynaPhaseSignalElement.DataPrefix)prefix;
        }

        private static Ellalin.Metrology.Analysis.Core.Storage.DynaPhaseSignalElement.AttributePrefix ConvertPrefix(DynaPhaseAttributeType prefix)
        {
            return (Ellalin.Metrology.Analysis.Core.Storage.DynaPhaseSignalElement.AttributePrefix)prefix;
        }

        protected override void Dispose(bool disposing)
        {
            // Clears this level's pointer, then runs DataElement's disposal in the finally, so the
            // base level still runs if the first step throws.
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
