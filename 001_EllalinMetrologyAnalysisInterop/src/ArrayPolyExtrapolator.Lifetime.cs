/*
 * The lifetime half of ArrayPolyExtrapolator: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ArrayPolyExtrapolator
    {
        /// <summary>
        /// Allocates a block the size of the native ArrayPolyExtrapolator through Module1.@new and
        /// passes it to the private constructor, so one pointer can feed both the base call and the
        /// field.
        /// </summary>
        public ArrayPolyExtrapolator() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.ArrayPolyExtrapolator)))
        {
        }

        private ArrayPolyExtrapolator(void* native) : base((Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase*)native, true)
        {
            // Runs after the base constructor has taken the same address, and keeps it typed as
            // the derived native class.
            extrapolator = (Ellalin.Metrology.Analysis.Core.ArrayPolyExtrapolator*)native;
        }
    }
}
