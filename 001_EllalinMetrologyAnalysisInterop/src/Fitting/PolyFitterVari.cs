/*
 * Wraps a native polynomial fitter, layered on FitBase, whose coefficients are indexed by separate
 * x and y orders. Order and coefficient calls pass straight to BindingFcns. Each fitting or
 * generation method that takes refXY first sets the native coefficient window from it. It then
 * runs the shared FitBase operation reached through PolyFitterVari_GetFitBase. After a fit or a
 * single-coefficient write, a status other than OK is turned into an exception built from the
 * native state. Dispose lets the base clean up first and only then clears the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

// Disable XML comment warnings
#pragma warning disable 1591

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public partial class PolyFitterVari : FitBase
    {
        #region INTERNAL DATA

        protected unsafe Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* fitter;

        #endregion

        #region INTERNAL METHODS

        /// <summary>
        /// Reads the status left by the last native operation. Anything but FitStatus.OK becomes an
        /// exception that MetFitBaseException_Create builds from the same native FitBase, so the
        /// error detail comes from the native side.
        /// </summary>
        protected unsafe void CheckStatus()
        {
			if (BindingFcns.FitBase_GetStatus(BindingFcns.PolyFitterVari_GetFitBase(fitter)) != FitStatus.OK)
            {
	            throw BindingFcns.MetFitBaseException_Create(BindingFcns.PolyFitterVari_GetFitBase(fitter));
            }
        }

        #endregion

        #region PUBLIC METHODS

        public unsafe void SetOrder(int nx, int ny) { BindingFcns.PolyFitterVari_SetOrder(fitter, nx, ny); }
        public unsafe int CoefPosition(int orderX, int orderY) { return BindingFcns.PolyFitterVari_GetCoefPos(fitter, orderX, orderY); }

        public unsafe void SetCoefOne(int orderX, int orderY, double val)
        {
            BindingFcns.PolyFitterVari_SetCoef(fitter, orderX, orderY,val);
            // Same status test as CheckStatus, written inline. A native failure while storing the
            // coefficient surfaces here as an exception.
            if (BindingFcns.FitBase_GetStatus(BindingFcns.PolyFitterVari_GetFitBase(fitter)) != FitStatus.OK)
            {
                throw BindingFcns.MetFitBaseException_Create(BindingFcns.PolyFitterVari_GetFitBase(fitter));
            }
        }

        public unsafe double GetCoefOne(int orderX, int orderY) { return BindingFcns.PolyFitterVari_GetCoefOne(fitter, orderX, orderY); }
        /// <summary>
        /// Values 0 and 1 are cast by number to the core enum in FunctionsSet, so they must match
        /// the core definitions.
        /// </summary>
        public enum FunctionCompletnessType
        {
            Fstandard = 0,
            Ffull = 1,
        }
        public unsafe void SetCoefArray(DoubleArray coef)
        {
            if (fitter == null)
            {
                throw new ObjectDisposedException("Polyfitter has already been disposed.");
            }
            BindingFcns.PolyFitterVari_SetCoef(fitter, coef.GetInternal());
        }
        
        public unsafe void FitMatrix(DoubleMatrix2D matrix1, Point2D refXY)
        {
            Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* fitterVari = fitter;
            // Alias for fitter to prevent updates to fitter member during method call
            if (fitterVari == null)
            {
                throw new ObjectDisposedException("Polyfitter has already been disposed.");
            }
            // The window must be set before fitting so the fit is taken about refXY. The
            // single-argument FitMatrix overload then performs the matrix fit.
            BindingFcns.PolyFitterVari_SetCoefficientWindow(fitterVari, refXY.X, refXY.Y);
            FitMatrix(matrix1);
        }

        public unsafe void FitPoints(Point3DArray points, Point2D refXY)
        {
            Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* fitterVari = fitter;
            // Alias for fitter to prevent updates to fitter member during method call
            if (fitterVari == null)
            {
                throw new ObjectDisposedException("Polyfitter has already been disposed.");
            }
            BindingFcns.PolyFitterVari_SetCoefficientWindow(fitterVari, refXY.X, refXY.Y);
            BindingFcns.FitBase_FitPoints(BindingFcns.PolyFitterVari_GetFitBase(fitter), points.GetInternal());
            // Only the fitting path checks status here. GeneratePoints and GenerateMatrix return
            // without this check.
            CheckStatus();
        }

        public unsafe void GeneratePoints(Point3DArray points, Point2D refXY)
        {
            Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* fitterVari = fitter;
            // Alias for fitter to prevent updates to fitter member during method call
            if (fitterVari == null)
            {
                throw new ObjectDisposedException("Polyfitter has already been disposed.");
            }
            BindingFcns.PolyFitterVari_SetCoefficientWindow(fitterVari, refXY.X, refXY.Y);
            BindingFcns.FitBase_GeneratePoints(BindingFcns.PolyFitterVari_GetFitBase(fitter), points.GetInternal(), false);
        }

        public unsafe void GenerateMatrix(DoubleMatrix2D matrix1, Point2D refXY)
        {
            Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari* fitterVari = fitter;
            // Alias for fitter to prevent updates to fitter member during method call
            if (fitterVari == null)
            {
                throw new ObjectDisposedException("Polyfitter has already been disposed.");
            }
            BindingFcns.PolyFitterVari_SetCoefficientWindow(fitterVari, refXY.X, refXY.Y);
            BindingFcns.FitBase_GenerateMatrix(BindingFcns.PolyFitterVari_GetFitBase(fitter), matrix1.GetInternalWin(),false);
        }
 
        #endregion

        #region PUBLIC PROPERTIES

        public unsafe FunctionCompletnessType FunctionsSet
        {
            set
            {
                BindingFcns.PolyFitterVari_SetFunctionType(fitter,(Core.Fitting.FunctionCompletnessType)value);
            }
        }

		#endregion

        #region IDISPOSABLE IMPLEMENTATION

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            try
            {
                return;
            }
            finally
            {
                base.Dispose(disposing);
                // Cleared after base.Dispose inside the finally block, so the pointer is nulled
                // even if the base cleanup throws.
                unsafe { fitter = null; }
            }
        }

        #endregion
    }
}
