/*
 * The lifetime half of CircleFit: the constructor allocates the native object.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using Core = Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class CircleFit
    {
        /// <summary>
        /// Allocates a block the size of the native CircleFit through Module1.@new; chaining to the
        /// private constructor lets that one pointer reach both the base call and circleFitter.
        /// </summary>
        public CircleFit() : this(Module1.@new((ulong)sizeof(Core.Calculation.CircleFit)))
        {
        }

        /// <summary>
        /// The base receives the block typed as CircleFitBase*, and its Dispose(bool) deletes
        /// baseFitter and sets it to null, so a second call frees nothing.
        /// </summary>
        private CircleFit(void* native) : base((Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase*)native)
        {
            // Runs after the base constructor and holds the same block under the derived native
            // type.
            circleFitter = (Core.Calculation.CircleFit*)native;
        }
    }
}
