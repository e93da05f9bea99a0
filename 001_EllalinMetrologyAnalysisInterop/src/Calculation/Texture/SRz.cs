/*
 * Wraps a native SRz calculation object, reached through the stats pointer, and runs its X, Y and
 * combined computations on integer or double windows. Each method passes the window's internal
 * pointer to native code. It then reads the error object attached to stats and turns a pending
 * error into a managed exception through interop_error_get_exception. The methods return nothing,
 * so results stay inside the native object. Overloads with a doThrow flag may instead clear one
 * specific not-calculable error and return normally, while every other error still throws.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Ellalin.Metrology.Analysis.Core.Calculation.Texture;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", Scope = "type")]
    public partial class SRz : IDisposable
    {
        #region Attributes

        /// <summary>
        /// Native object that every method here works on. All calls, including the error lookups,
        /// pass this same pointer, so one instance shares a single error object across all its
        /// calls.
        /// </summary>
        unsafe Core.Calculation.Texture.SRz* stats;

        #endregion

        #region Constructors

        #endregion

        #region Properties

        #endregion

        #region Methods

        /// <summary>
        /// With doThrow true, any native error throws; with doThrow false, only the not-calculable
        /// error type is cleared and swallowed. Trace: for a window reported as not calculable,
        /// doThrow=false ends in srz_clear_error and a normal return, while doThrow=true throws. A
        /// different error type throws in both cases. The U1 attribute only affects interop
        /// marshaling, not ordinary managed calls.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId="Member")]
        public unsafe void CalculateSRzX(IntWindow2D matrix, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            // Runs the X computation; the native call returns nothing, so success is known only
            // from the error check that follows.
            srz_calculate_srzx(stats, matrix.GetInternalWin());
            // The error object is fetched again for every query rather than cached, so each check
            // reads the state currently held by stats.
            if (srz_has_error(srz_get_error(stats)))
            {
                // doThrow is tested before the error type, so when it is true even the
                // not-calculable case becomes an exception.
                if (doThrow)
                {
                    // interop_error_get_exception builds the managed exception from the native
                    // error before it is thrown.
                    throw interop_error_get_exception(srz_get_error(stats));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(srz_get_error(stats)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(srz_get_error(stats));
                }
                
                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(srz_get_error(stats));
            }
        }
        /// <summary>
        /// Strict variant: any error after the X computation throws, including the not-calculable
        /// case that the doThrow overload can swallow.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRzX(IntWindow2D matrix)
        {
            // The window is passed through GetInternalWin, so matrix must not be null or the call
            // fails with a NullReferenceException before native code runs.
            srz_calculate_srzx(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                throw interop_error_get_exception(srz_get_error(stats));
            }

        }
        /// <summary>
        /// Same flow as the integer overload, but the window holds doubles; the native side
        /// receives its internal window pointer.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRzX(DoubleWindow2D matrix, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            srz_calculate_srzx(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(srz_get_error(stats));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(srz_get_error(stats)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(srz_get_error(stats));
                }
                
                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(srz_get_error(stats));
            }
        }
        /// <summary>
        /// Double-window variant of the strict X computation; it never clears an error, so every
        /// failure reaches the caller.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRzX(DoubleWindow2D matrix)
        {
            srz_calculate_srzx(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                throw interop_error_get_exception(srz_get_error(stats));
            }
        }

        /// <summary>
        /// Y counterpart of the tolerant X overload: the native Y computation runs first, then the
        /// same doThrow and error-type rules decide between throwing and clearing.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRzY(IntWindow2D matrix, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            // Only the native entry point differs from the X methods; the error handling after it
            // is identical.
            srz_calculate_srzy(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(srz_get_error(stats));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(srz_get_error(stats)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(srz_get_error(stats));
                }
                
                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(srz_get_error(stats));
            }
        }
        /// <summary>
        /// Strict Y computation on an integer window; any native error becomes an exception.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRzY(IntWindow2D matrix)
        {
            srz_calculate_srzy(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                throw interop_error_get_exception(srz_get_error(stats));
            }

        }
        /// <summary>
        /// Tolerant Y computation on a double window; a not-calculable error is cleared only when
        /// doThrow is false.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRzY(DoubleWindow2D matrix, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            srz_calculate_srzy(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(srz_get_error(stats));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(srz_get_error(stats)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(srz_get_error(stats));
                }
                
                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(srz_get_error(stats));
            }
        }
        /// <summary>
        /// Strict Y computation on a double window.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRzY(DoubleWindow2D matrix)
        {
            srz_calculate_srzy(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                throw interop_error_get_exception(srz_get_error(stats));
            }
        }

        /// <summary>
        /// Combined computation with the same tolerant error handling; when the error is swallowed,
        /// the caller gets no signal that the native call reported a problem.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRz(IntWindow2D matrix, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            // Calls the combined native entry point instead of the X or Y one.
            srz_calculate_srz(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(srz_get_error(stats));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(srz_get_error(stats)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(srz_get_error(stats));
                }
                
                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(srz_get_error(stats));
            }
        }
        /// <summary>
        /// Strict combined computation on an integer window; every error throws.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRz(IntWindow2D matrix)
        {
            srz_calculate_srz(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                throw interop_error_get_exception(srz_get_error(stats));
            }

        }
        /// <summary>
        /// Tolerant combined computation on a double window.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRz(DoubleWindow2D matrix, [MarshalAs(UnmanagedType.U1)]bool doThrow)
        {
            srz_calculate_srz(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                if (doThrow)
                {
                    throw interop_error_get_exception(srz_get_error(stats));
                }

                // Check if not matrix is empty exception.
                if (interop_error_get_error_type(srz_get_error(stats)) != InteropErrorType.AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable)
                {
                    // some other exception
                    throw interop_error_get_exception(srz_get_error(stats));
                }
                
                // It is not an exception. Probably the matrix is not calculatable because it is empty.
                // There is no need to copy the exception is this use case.
                // The standard exception clear which free the exception from interop errir queue is enough.
                srz_clear_error(srz_get_error(stats));
            }
        }
        /// <summary>
        /// Strict combined computation on a double window; every error throws.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe void CalculateSRz(DoubleWindow2D matrix)
        {
            srz_calculate_srz(stats, matrix.GetInternalWin());

            if (srz_has_error(srz_get_error(stats)))
            {
                throw interop_error_get_exception(srz_get_error(stats));
            }

        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Public disposal entry point: runs Dispose(true), then tells the runtime not to run a
        /// finalizer for this instance later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Must come after Dispose(true): if disposal throws, this line is never reached and
            // finalization stays enabled.
            GC.SuppressFinalize(this);
        }

        #endregion
    }

}
