/*
 * The construction half of AbortableController: a named controller owns a native abort
 * controller; Instance hands out one per name.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class AbortableController
    {
        private readonly string name;

        private AbortableController(string name)
        {
            this.name = name;
            this.abortableController = (Ellalin.Metrology.Analysis.Core.AbortableController*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.AbortableController));
        }

        /// <summary>The name the controller was created under.</summary>
        public string Name { get { return name; } }
    }
}
