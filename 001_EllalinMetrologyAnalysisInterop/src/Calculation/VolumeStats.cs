/*
 * Wraps a native volume calculation over 2D windows of int or double heights, with or without a
 * reference height. Each Calculate runs the native calculation and throws whenever the status
 * reports an error. There is no doThrow flag and no status clearing, and this wrapper exposes no
 * result properties.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class VolumeStats : IDisposable
    {
        /// <summary>
        /// Native object passed to every volume calculation and status check.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.VolumeStats* stats;
        /// <summary>
        /// refHeight goes to the native call unchanged. Any error reported afterwards throws.
        /// </summary>
        unsafe public void Calculate(IntWindow2D matrix, double refHeight)
        {
            MF_API.VOLUME_STATS_API.ip_Point3DVolumeCalc(this.stats, matrix.GetInternalWin(), refHeight);
            if (SubStatsMan.isError(MF_API.VOLUME_STATS_API.stats_statusMan(this.stats)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.VOLUME_STATS_API.stats_statusMan(this.stats));
            }
        }
        /// <summary>
        /// Same as the int window with a reference height, for double heights.
        /// </summary>
        unsafe public void Calculate(DoubleWindow2D matrix, double refHeight)
        {
            MF_API.VOLUME_STATS_API.ip_Point3DVolumeCalc(this.stats, matrix.GetInternalWin(), refHeight);
            if (SubStatsMan.isError(MF_API.VOLUME_STATS_API.stats_statusMan(this.stats)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.VOLUME_STATS_API.stats_statusMan(this.stats));
            }
        }
        /// <summary>
        /// Without refHeight, the native function is called with only the object and the window.
        /// </summary>
        unsafe public void Calculate(IntWindow2D matrix)
        {
            MF_API.VOLUME_STATS_API.ip_Point3DVolumeCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.VOLUME_STATS_API.stats_statusMan(this.stats)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.VOLUME_STATS_API.stats_statusMan(this.stats));
            }
        }
        unsafe public void Calculate(DoubleWindow2D matrix)
        {
            MF_API.VOLUME_STATS_API.ip_Point3DVolumeCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.VOLUME_STATS_API.stats_statusMan(this.stats)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.VOLUME_STATS_API.stats_statusMan(this.stats));
            }
        }
        /// <summary>
        /// Releases through Dispose(true), the managed path.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);  // This object will be cleaned up by the Dispose method.
        }
    }
}
