/*
 * Wraps a native radius-of-curvature calculation over a point slice or a 2D window. Calculate runs
 * the native calculation and throws whenever the status reports an error. The overall, X and Y
 * radii are read from the native object on each access and wrapped as UnitNumber. ToString gives
 * the same three values with their units.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class RadCrv : IDisposable
    {
        /// <summary>
        /// Native object holding the status and the three radii.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.RadCrv* radcrv;
        /// <summary>
        /// Throws when the status reports an error. The Calculate overloads repeat this same check
        /// inline rather than calling this method.
        /// </summary>
        unsafe private void CheckError()
        {
            if (SubStatsMan.isError(MF_API.RADCRV_API.rad_Wytm_statusMan(this.radcrv)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.RADCRV_API.rad_Wytm_statusMan(this.radcrv));
            }
        }
        /// <summary>
        /// The UnitNumber is built from the native value alone, with no separate unit manager as
        /// PeakValley uses.
        /// </summary>
        unsafe public UnitNumber RadiusCurvature
        {
            get
            {
                return new UnitNumber(MF_API.RADCRV_API.rad_Wytm_radiusCurvature(this.radcrv));
            }
        }
        unsafe public UnitNumber RadiusCurvatureX
        {
            get
            {
                return new UnitNumber(MF_API.RADCRV_API.rad_Wytm_radiusCurvatureX(this.radcrv));
            }
        }
        unsafe public UnitNumber RadiusCurvatureY
        {
            get
            {
                return new UnitNumber(MF_API.RADCRV_API.rad_Wytm_radiusCurvatureY(this.radcrv));
            }
        }
        /// <summary>
        /// A Point3DArray slice uses GetInternal; the window overloads use GetInternalWin. Any
        /// status error throws.
        /// </summary>
        unsafe public void Calculate(Point3DArray slice)
        {
            MF_API.RADCRV_API.ip_Point3DRadCrvCalc(this.radcrv, slice.GetInternal());
            if (SubStatsMan.isError(MF_API.RADCRV_API.rad_Wytm_statusMan(this.radcrv)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.RADCRV_API.rad_Wytm_statusMan(this.radcrv));
            }
        }
        unsafe public void Calculate(IntWindow2D matrix)
        {
            MF_API.RADCRV_API.ip_Point3DRadCrvCalc(this.radcrv, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.RADCRV_API.rad_Wytm_statusMan(this.radcrv)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.RADCRV_API.rad_Wytm_statusMan(this.radcrv));
            }
        }
        unsafe public void Calculate(DoubleWindow2D matrix)
        {
            MF_API.RADCRV_API.ip_Point3DRadCrvCalc(this.radcrv, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.RADCRV_API.rad_Wytm_statusMan(this.radcrv)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.RADCRV_API.rad_Wytm_statusMan(this.radcrv));
            }
        }
        /// <summary>
        /// Formats each radius through dataAndUnit so the text carries units. The order is overall,
        /// X, then Y, comma-separated.
        /// </summary>
        public override unsafe string ToString()
        {
            return System.String.Format("{0}, {1}, {2}", MF_FOLDER_LIB_INTERNAL_UTILS.UNIT_NUMBER.dataAndUnit(MF_API.RADCRV_API.rad_Wytm_radiusCurvature(this.radcrv)), MF_FOLDER_LIB_INTERNAL_UTILS.UNIT_NUMBER.dataAndUnit(MF_API.RADCRV_API.rad_Wytm_radiusCurvatureX(this.radcrv)), MF_FOLDER_LIB_INTERNAL_UTILS.UNIT_NUMBER.dataAndUnit(MF_API.RADCRV_API.rad_Wytm_radiusCurvatureY(this.radcrv)));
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
