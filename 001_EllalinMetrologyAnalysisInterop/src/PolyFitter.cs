using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PolyFitter : FitBase
    {
        public enum SurfType
        {
            None = 0,
            Piston = 1,
            Plane = 3,
            Sphere = 4,
            Cylinder = 6,
            Curve = 7,
            Phase = 8,
        }

        public enum OrientationType
        {
            YSame = 0,
            YFlip = 1,
        }

        protected Ellalin.Metrology.Analysis.Core.PolyFitter* fitter;

        protected void CheckStatus()
        {
            if (Ellalin.Metrology.Analysis.Core.Functions.FitBase_HasError(Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetStatus((Ellalin.Metrology.Analysis.Core.FitBase*)fitter)))
                throw Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetException(
                    Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetStatus((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));
        }

        /// <summary>
        /// Performs a 1st order polynomial fit comparing two data maps (matrices).
        /// </summary>
        /// <param name="matrix1">The first matrix, usually used as the non-detrended subject.</param>
        /// <param name="matrix2">The second matrix, usually used as the detrended reference surface.</param>
        /// <exception cref="System.ObjectDisposedException">Thrown if the method is called after the object has been disposed.</exception>
        public void FitMatrix2(IntWindow2D matrix1, IntWindow2D matrix2)
        {
            if (fitter == null) throw new ObjectDisposedException("Polyfitter has already been disposed.");

            Ellalin.Metrology.Analysis.Core.Functions.PolyFit_FitMatrix2(fitter, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (Ellalin.Metrology.Analysis.Core.Functions.FitBase_HasError(
                    Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetStatus((Ellalin.Metrology.Analysis.Core.FitBase*)fitter)))
                throw Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetException(
                    Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetStatus((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));

            if(this.xUnitMan != null) this.xUnitMan.Dispose();
            if(this.yUnitMan != null) this.yUnitMan.Dispose();
            if(this.zUnitMan != null) this.zUnitMan.Dispose();

            xUnitMan = new UnitManager(Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetXUnits((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));
            yUnitMan = new UnitManager(Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetYUnits((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));
            zUnitMan = new UnitManager(Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetZUnits((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));
        }

        /// <summary>
        /// Performs a 1st order polynomial fit comparing two double data windows.
        /// </summary>
        /// <param name="matrix1">The first matrix, usually used as the non-detrended subject.</param>
        /// <param name="matrix2">The second matrix, usually used as the detrended reference surface.</param>
        /// <exception cref="System.ObjectDisposedException">Thrown if the method is called after the object has been disposed.</exception>
        public void FitMatrix2(DoubleWindow2D matrix1, DoubleWindow2D matrix2)
        {
            if (fitter == null) throw new ObjectDisposedException("Polyfitter has already been disposed.");

            Ellalin.Metrology.Analysis.Core.Functions.PolyFit_FitMatrix2(fitter, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (Ellalin.Metrology.Analysis.Core.Functions.FitBase_HasError(
                    Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetStatus((Ellalin.Metrology.Analysis.Core.FitBase*)fitter)))
                throw Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetException(
                    Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetStatus((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));

            if (this.xUnitMan != null) this.xUnitMan.Dispose();
            if (this.yUnitMan != null) this.yUnitMan.Dispose();
            if (this.zUnitMan != null) this.zUnitMan.Dispose();

            xUnitMan = new UnitManager(Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetXUnits((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));
            yUnitMan = new UnitManager(Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetYUnits((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));
            zUnitMan = new UnitManager(Ellalin.Metrology.Analysis.Core.Functions.FitBase_GetZUnits((Ellalin.Metrology.Analysis.Core.FitBase*)fitter));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    fitter = null;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

    }
}
