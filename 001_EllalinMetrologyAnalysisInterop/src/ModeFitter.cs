/*
 * Wraps a pointer to a native mode fitter and exposes its reference point, fit coefficients and
 * filter settings as properties. Each accessor first checks that the pointer is still set,
 * throwing ObjectDisposedException if it is not, then forwards to a static function in
 * Core.Functions that takes the pointer. No values are cached on the managed side, so every read
 * goes to the native object and every write changes it at once. Dispose clears the pointer, which
 * turns every later access into an exception.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ModeFitter : FitBase
    {
        /// <summary>
        /// Native object behind every member; null means the wrapper is disposed, and every
        /// accessor checks this before making a native call.
        /// </summary>
        protected Ellalin.Metrology.Analysis.Core.ModeFitter* fitter;

        public Point2D ReferencePoint
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                // X and Y come from two separate native calls and are combined into a new Point2D
                // on each read, so changing the returned point does not reach the fitter; assign
                // ReferencePoint to change it.
                double x = Ellalin.Metrology.Analysis.Core.Functions.ModeReferencePoint_SearchX1(fitter);
                double y = Ellalin.Metrology.Analysis.Core.Functions.ModeReferencePoint_SearchY1(fitter);

                return new Point2D(x, y);
            }
            set
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                // Checked before value.X and value.Y are read, so a null point raises an
                // ArgumentNullException rather than a NullReferenceException.
                if (ReferenceEquals(value, null))
                    throw new ArgumentNullException("Point can not be null.");
                // Both coordinates go to the native fitter in a single call.
                Ellalin.Metrology.Analysis.Core.Functions.ModeReferencePoint_SetSearchPoint1(fitter, value.X, value.Y);
            }
        }

        /// <summary>
        /// Reads the same native value as ReferencePoint.X without allocating a Point2D.
        /// </summary>
        public double RefX
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                return Ellalin.Metrology.Analysis.Core.Functions.ModeReferencePoint_SearchX1(fitter);
            }
        }

        /// <summary>
        /// Reads the same native value as ReferencePoint.Y without allocating a Point2D.
        /// </summary>
        public double RefY
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                return Ellalin.Metrology.Analysis.Core.Functions.ModeReferencePoint_SearchY1(fitter);
            }
        }

        public double FitCount
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                // The native count is returned as a double.
                return Ellalin.Metrology.Analysis.Core.Functions.ModeFit_Count(fitter);
            }
        }

        public double XCoef
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                return Ellalin.Metrology.Analysis.Core.Functions.ModeFit_XCoef(fitter);
            }

            set
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                // No range check is done in C#; the value goes straight to the native fitter.
                Ellalin.Metrology.Analysis.Core.Functions.ModeFit_SetXCoef(fitter, value);
            }

        }

        public double YCoef
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                return Ellalin.Metrology.Analysis.Core.Functions.ModeFit_YCoef(fitter);
            }

            set
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                // Like XCoef, the value is forwarded without any check on the managed side.
                Ellalin.Metrology.Analysis.Core.Functions.ModeFit_SetYCoef(fitter, value);
            }

        }

        public double OffsetCoef
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                return Ellalin.Metrology.Analysis.Core.Functions.ModeFit_OffsetCoef(fitter);
            }

            set
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                Ellalin.Metrology.Analysis.Core.Functions.ModeFit_SetOffsetCoef(fitter, value);
            }
        }

        public int NumberOfBins
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                return Ellalin.Metrology.Analysis.Core.Functions.ModeFit_NumberOfBins(fitter);
            }
            set
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                // An integer bin count is passed through unchecked; zero or negative values reach
                // the native call unchanged.
                Ellalin.Metrology.Analysis.Core.Functions.ModeFit_SetNumberOfBins(fitter, value);
            }
        }

        public int SlopeFilterSize
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                return Ellalin.Metrology.Analysis.Core.Functions.ModeFit_SlopeFilterSize(fitter);
            }
            set
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                // The filter size is passed through unchecked, the same as NumberOfBins.
                Ellalin.Metrology.Analysis.Core.Functions.ModeFit_SetSlopeFilterSize(fitter, value);
            }
        }

        public int PeakFilterSize
        {
            get
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                return Ellalin.Metrology.Analysis.Core.Functions.ModeFit_PeakFilterSize(fitter);
            }

            set
            {
                if (fitter == null)
                    throw new ObjectDisposedException("ModeFitter has already been disposed.");
                Ellalin.Metrology.Analysis.Core.Functions.ModeFit_SetPeakFilterSize(fitter, value);
            }
        }

        /// <summary>
        /// Hands out the raw pointer so other native functions can work on this fitter. Dispose
        /// only clears the field, so a pointer obtained earlier stays in the caller's hands and
        /// should not be used after disposing.
        /// </summary>
        public Ellalin.Metrology.Analysis.Core.ModeFitter* GetInternalModeFit()
        {
            if (fitter == null)
                throw new ObjectDisposedException("ModeFitter has already been disposed.");
            return fitter;
        }


        /// <summary>
        /// On explicit disposal the pointer is cleared first, and base.Dispose(true) runs in the
        /// finally block. On the finalizer path the field is left as it is and only the base class
        /// runs.
        /// </summary>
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
