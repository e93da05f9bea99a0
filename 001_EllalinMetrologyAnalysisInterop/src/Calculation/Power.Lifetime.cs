/*
 * The lifetime half of Power: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using Core_Radius = Ellalin.Metrology.Analysis.Core.Calculation.Radius;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class Power
    {
        ~Power()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = power;
            power = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Power()
        {
            power = (Core.Calculation.Power*)Module1.@new((ulong)sizeof(Core.Calculation.Power));
        }
    }
}
