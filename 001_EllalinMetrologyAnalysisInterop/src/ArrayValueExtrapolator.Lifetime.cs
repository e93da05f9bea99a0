/*
 * The lifetime half of ArrayValueExtrapolator: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ArrayValueExtrapolator
    {
        /// <summary>
        /// Allocates a block the size of the native ArrayValueExtrapolator and routes it through
        /// the private constructor, since a constructor initializer cannot keep a local value for
        /// later use.
        /// </summary>
        public ArrayValueExtrapolator() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.ArrayValueExtrapolator)))
        {
        }

        private ArrayValueExtrapolator(void* native) : base((Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase*)native, true)
        {
            // Stores the address the base already received, typed as the derived native class, so
            // both pointers name one block.
            extrapolator = (Ellalin.Metrology.Analysis.Core.ArrayValueExtrapolator*)native;
        }
    }
}
