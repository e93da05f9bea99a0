/*
 * The lifetime half of CrossSectionalArea: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class CrossSectionalArea
    {
        ~CrossSectionalArea()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = csa;
            csa = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public CrossSectionalArea()
        {
            csa = (Ellalin.Metrology.Analysis.Core.Calculation.CrossSectionalArea*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.CrossSectionalArea));
        }
    }
}
