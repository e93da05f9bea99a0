/*
 * The result half of SpectralRmsContribution: the rms is computed by the native analysis core;
 * its status is checked before a value is handed out.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Spectrometry
{
    public unsafe partial class SpectralRmsContribution
    {
        /// <summary>The rms contribution of the calculated band.</summary>
        public UnitNumber Rms
        {
            get
            {
                if (rms == null) throw new ObjectDisposedException("SpectralRmsContribution has already been disposed.");
                Ellalin.Metrology.Analysis.Core.StandIn.Native.NotPresent(rms);
                throw Module1.cuw(Ellalin.Metrology.Analysis.Core.StandIn.Native.StatusOf(rms));
            }
        }
    }
}
