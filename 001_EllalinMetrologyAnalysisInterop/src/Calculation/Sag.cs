/*
 * Wraps a native sag calculation over 2D windows of int or double heights. It reports the sag
 * value and its X and Y as doubles read from the native object on each access. CenterBehavior
 * reuses Radius.CenterBehaviorType. Each window type has two Calculate overloads: one takes
 * doThrow and may clear an error, while the one without doThrow throws on any error.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class Sag : IDisposable
    {
        /// <summary>
        /// Native object holding the status, the center setting and the sag results.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Sag* sag;
        /// <summary>
        /// Casts by numeric value to and from the core Radius enum, so Sag and Radius share one set
        /// of center-behavior numbers.
        /// </summary>
        unsafe public Radius.CenterBehaviorType CenterBehavior
        {
            get
            {
                return (Radius.CenterBehaviorType)MF_API.SAG_API.sag_getCenterBehavior(this.sag);
            }
            set
            {
                MF_API.SAG_API.sag_setCenterBehavior(this.sag, (Ellalin.Metrology.Analysis.Core.Calculation.Radius.CenterBehaviorType)value);
            }
        }
        /// <summary>
        /// Each result is read from the native object on every access; nothing is cached.
        /// </summary>
        unsafe public double SagValue
        {
            get
            {
                return MF_API.SAG_API.sag_sag(this.sag);
            }
        }
        unsafe public double SagX
        {
            get
            {
                return MF_API.SAG_API.sag_x(this.sag);
            }
        }
        unsafe public double SagY
        {
            get
            {
                return MF_API.SAG_API.sag_y(this.sag);
            }
        }

        /// <summary>
        /// With doThrow true, any error throws. With false, only errors that stat_isError reports
        /// throw, and the others are cleared.
        /// </summary>
        unsafe public void Calculate(IntWindow2D matrix, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            MF_API.SAG_API.ip_Point3DCalc(this.sag, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.SAG_API.sag_statusMan(this.sag)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SAG_API.sag_statusMan(this.sag));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SAG_API.sag_statusMan(this.sag)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SAG_API.sag_statusMan(this.sag));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SAG_API.sag_statusMan(this.sag));
                    }
                }
            }
        }
        /// <summary>
        /// Without doThrow, every error throws, which is stricter than passing false. In the other
        /// wrappers, by contrast, the flagless overload passes false.
        /// </summary>
        unsafe public void Calculate(IntWindow2D matrix)
        {
            MF_API.SAG_API.ip_Point3DCalc(this.sag, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.SAG_API.sag_statusMan(this.sag)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.SAG_API.sag_statusMan(this.sag));
            }
        }
        /// <summary>
        /// Same sequence as the int window overload, for double heights.
        /// </summary>
        unsafe public void Calculate(DoubleWindow2D matrix, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            MF_API.SAG_API.ip_Point3DCalc(this.sag, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.SAG_API.sag_statusMan(this.sag)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SAG_API.sag_statusMan(this.sag));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SAG_API.sag_statusMan(this.sag)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SAG_API.sag_statusMan(this.sag));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SAG_API.sag_statusMan(this.sag));
                    }
                }
            }
        }
        /// <summary>
        /// Throws on any status error, like the int window overload without a flag.
        /// </summary>
        unsafe public void Calculate(DoubleWindow2D matrix)
        {
            MF_API.SAG_API.ip_Point3DCalc(this.sag, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.SAG_API.sag_statusMan(this.sag)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.SAG_API.sag_statusMan(this.sag));
            }
        }
        /// <summary>
        /// Returns the sag value, X and Y, comma-separated and formatted with the current culture,
        /// without units.
        /// </summary>
        public override unsafe string ToString()
        {
            return System.String.Format("{0}, {1}, {2}", MF_API.SAG_API.sag_sag(this.sag), MF_API.SAG_API.sag_x(this.sag), MF_API.SAG_API.sag_y(this.sag));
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
