/*
 * Wraps a native SwedeHt object and computes a single value from a point list, a double array, or
 * an integer or double window, returning it directly. The native object also exposes SwedishHt,
 * its low and high values and a point count through read-only properties and ToString. After each
 * computation, the error object of swedeht is tested with the same srz_has_error helper the SRz
 * wrapper uses. Overloads taking doThrow may clear the not-calculable error instead of throwing.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Ellalin.Metrology.Analysis.Core.Calculation.Texture;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase")]
    public partial class SwedeHt : IDisposable
    {
        #region Attributes

        /// <summary>
        /// Native object shared by every property, computation and error lookup of this instance.
        /// </summary>
        unsafe Core.Calculation.Texture.SwedeHt* swedeht;

        #endregion

        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// Read straight from native code on each access; no calculation or error check happens
        /// here, so the value is whatever the native object currently holds.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId="Member")]
        public unsafe double SwedishHt
        {
            get
            {
                return swedeht_get_swedishht(swedeht);
            }
        }

        /// <summary>
        /// Low value read from the native object; like the other getters, it performs no
        /// calculation.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe double SwedishHtLoVal
        {
            get
            {
                return swedeht_get_swedishht_lo_val(swedeht);
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe double SwedishHtHiVal
        {
            get
            {
                return swedeht_get_swedishht_hi_val(swedeht);
            }
        }

        /// <summary>
        /// Point count reported by the native object, read on every access.
        /// </summary>
        public unsafe int Npoints
        {
            get
            {
                return swedeht_get_npoints(swedeht);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns res even when the not-calculable error is cleared, so with doThrow=false the
        /// caller cannot tell that value apart from a normal result. Trace: doThrow=true with any
        /// error throws; doThrow=false with the not-calculable type clears and returns res;
        /// doThrow=false with another type throws.
        /// </summary>
        public unsafe double Calculate(Point3DArray vector, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            // Computed before any error check, so the value is captured even when the call reports
            // an error.
            double res = swedeht_calculate_vector(swedeht, vector.GetInternal());

            // The same srz_has_error helper tests this object's error, the one returned by
            // swedeht_get_error.
            if (srz_has_error(swedeht_get_error(swedeht)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(swedeht_get_error(swedeht));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(swedeht_get_error(swedeht)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(swedeht_get_error(swedeht));
                }

                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(swedeht_get_error(swedeht));
            }

            return res;
        }

        /// <summary>
        /// Strict point-list overload: the native result is returned only when no error is pending;
        /// otherwise an exception replaces it.
        /// </summary>
        public unsafe double Calculate(Point3DArray vector)
        {
            // vector must not be null, because GetInternal is called on it before native code
            // runs.
            double ret_val = swedeht_calculate_vector(swedeht, vector.GetInternal());

            if (srz_has_error(swedeht_get_error(swedeht)))
            {
                throw interop_error_get_exception(swedeht_get_error(swedeht));
            }

            return ret_val;
        }

        /// <summary>
        /// Double-array overload with the tolerant error rules; the array goes to a different
        /// native entry point than the point list.
        /// </summary>
        public unsafe double Calculate(DoubleArray vector, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            double res = swedeht_calculate_darray(swedeht, vector.GetInternal());

            if (srz_has_error(swedeht_get_error(swedeht)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(swedeht_get_error(swedeht));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(swedeht_get_error(swedeht)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(swedeht_get_error(swedeht));
                }

                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(swedeht_get_error(swedeht));
            }

            return res;
        }

        public unsafe double Calculate(DoubleArray vector)
        {
            double ret_val = swedeht_calculate_darray(swedeht, vector.GetInternal());

            if (srz_has_error(swedeht_get_error(swedeht)))
            {
                throw interop_error_get_exception(swedeht_get_error(swedeht));
            }

            return ret_val;
        }

        /// <summary>
        /// Integer-window overload using the u_matrix entry point; error handling matches the other
        /// tolerant overloads.
        /// </summary>
        public unsafe double Calculate(IntWindow2D matrix, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            double res = swedeht_calculate_u_matrix(swedeht, matrix.GetInternalWin());

            if (srz_has_error(swedeht_get_error(swedeht)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(swedeht_get_error(swedeht));
                }

                // Check if matrix is empty exception.
                if (interop_error_get_error_type(swedeht_get_error(swedeht)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(swedeht_get_error(swedeht));
                }

                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(swedeht_get_error(swedeht));
            }

            return res;
        }

        /// <summary>
        /// Strict integer-window overload.
        /// </summary>
        public unsafe double Calculate(IntWindow2D matrix)
        {
            double ret_val = swedeht_calculate_u_matrix(swedeht, matrix.GetInternalWin());

            if (srz_has_error(swedeht_get_error(swedeht)))
            {
                throw interop_error_get_exception(swedeht_get_error(swedeht));
            }

            return ret_val;
        }

        /// <summary>
        /// Double-window overload using the d_matrix entry point, with tolerant error handling.
        /// </summary>
        public unsafe double Calculate(DoubleWindow2D matrix, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            double res = swedeht_calculate_d_matrix(swedeht, matrix.GetInternalWin());

            if (srz_has_error(swedeht_get_error(swedeht)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(swedeht_get_error(swedeht));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(swedeht_get_error(swedeht)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(swedeht_get_error(swedeht));
                }

                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(swedeht_get_error(swedeht));
            }

            return res;
        }

        /// <summary>
        /// Strict double-window overload; the result is returned only when no error is pending.
        /// </summary>
        public unsafe double Calculate(DoubleWindow2D matrix)
        {
            double ret_val = swedeht_calculate_d_matrix(swedeht, matrix.GetInternalWin());

            if (srz_has_error(swedeht_get_error(swedeht)))
            {
                throw interop_error_get_exception(swedeht_get_error(swedeht));
            }

            return ret_val;
        }

        /// <summary>
        /// Formats point count, SwedishHt, low value and high value, comma separated, for example
        /// 120, 3.5, 1.2, 4.7; the numbers follow the current culture's format.
        /// </summary>
        public unsafe override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}",
                swedeht_get_npoints(swedeht),
                swedeht_get_swedishht(swedeht),
                swedeht_get_swedishht_lo_val(swedeht),
                swedeht_get_swedishht_hi_val(swedeht));
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Runs Dispose(true), then suppresses finalization; this order keeps finalization enabled
        /// if disposal throws.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

}
