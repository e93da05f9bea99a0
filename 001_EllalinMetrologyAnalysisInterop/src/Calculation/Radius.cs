/*
 * Wraps a native radius calculation over 2D windows of int or double heights. CenterBehavior sets
 * how the native side chooses the center, and must be set before Calculate for it to apply to that
 * run. Calculate throws whenever the status reports an error. The nested CenterBehaviorType enum
 * is shared with Sag.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class Radius : IDisposable
    {
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Radius* radius;
        /// <summary>
        /// Both directions cast between this enum and the core enum by numeric value, so the two
        /// must keep the same numbers.
        /// </summary>
        unsafe public Radius.CenterBehaviorType CenterBehavior
        {
            get
            {
                return (Radius.CenterBehaviorType)MF_API.RADIUS_API.radius_getCB(this.radius);
            }
            set
            {
                MF_API.RADIUS_API.radius_setCB(this.radius, (Ellalin.Metrology.Analysis.Core.Calculation.Radius.CenterBehaviorType)value);
            }
        }

        /// <summary>
        /// Any status error after the native calculation throws; none is cleared.
        /// </summary>
        unsafe public void Calculate(IntWindow2D matrix)
        {
            MF_API.RADIUS_API.ip_Point3DRadiusCalc(this.radius, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.RADIUS_API.stats_statusMan(this.radius)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.RADIUS_API.stats_statusMan(this.radius));
            }
        }
        unsafe public void Calculate(DoubleWindow2D matrix)
        {
            MF_API.RADIUS_API.ip_Point3DRadiusCalc(this.radius, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.RADIUS_API.stats_statusMan(this.radius)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.RADIUS_API.stats_statusMan(this.radius));
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);  // This object will be cleaned up by the Dispose method.
        }
        /// <summary>
        /// The numbers are set explicitly because the value crosses to native code as a number;
        /// changing a number changes which native behavior is selected.
        /// </summary>
        public enum CenterBehaviorType
        {
            WindowCenter = 1,
            WindowCenterWithTruncation = 0,
        }
    }
}
