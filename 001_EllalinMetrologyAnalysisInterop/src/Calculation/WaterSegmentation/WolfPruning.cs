/*
 * Exposes the percent-of-Sz setting of a native wolf pruning object as a read-write property,
 * forwarding every get and set directly to native code.
 */
using System;

using Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation;


namespace Ellalin.Metrology.Analysis.Interop.Calculation.WaterSegmentation
{
    public partial class WolfPruning : IDisposable
    {
        unsafe Core.Calculation.WaterSegmentation.WolfPruning* wp;

        public unsafe double PercentOfSz
        {
            get
            {
                return wolfpruning_get_percent_of_sz(wp);
            }
            set
            {
                wolfpruning_set_percent_of_sz(wp, value);
            }
        }

        /// <summary>
        /// Disposes, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
