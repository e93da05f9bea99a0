using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using Ellalin.Metrology.Analysis.Core.Fitting;
using NativeFitBase = Ellalin.Metrology.Analysis.Core.FitBase;
using NativeZernikeBaseFitter = Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter;
using NativeZernikeFringeFitter = Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter;
using NativeZernikeStandardFitter = Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    /// <summary>
    /// Base class for the Zernike polynomial fitters
    /// </summary>
    public class ZernikeBaseFitter : FitBase
    {
        /// <summary>
        /// The Zernike Fitter Object Pointer
        /// </summary>
        protected unsafe NativeZernikeBaseFitter* zernikeFitter;
        /// <summary>
        /// The Constructor
        /// </summary>
        /// <param name="zernikeBase">the pointer to the zernike base</param>
        public unsafe ZernikeBaseFitter(NativeZernikeBaseFitter* zernikeBase)
            : base((NativeFitBase*)zernikeBase)
        {
            bool success = false;
            try
            {
                NativeFitBase* zf = baseFitter;
                zernikeFitter = (NativeZernikeBaseFitter*)zf;
                if (NativeMethods.IsError(NativeMethods.GetStatus(zf)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        /// <summary>
        /// The class that encapsulates all zernike seidel information
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public class SeidelInfoType
        {
            public int nterms;
            public double tiltMag = 0;
            public double tiltAngle = 0;
            public double focus = 0;
            public double astigMag = 0;
            public double astigAngle = 0;
            public double comaMag = 0;
            public double comaAngle = 0;
            public double sphAberr = 0;
        }
        /// <summary>
        /// Indexer that allows us to access individual Zernike coefficients using double c[,] notation
        /// </summary>
        /// <param name="n">first index</param>
        /// <param name="m">second index</param>
        [System.Runtime.CompilerServices.IndexerName("Value")]
        public unsafe double this[int n, int m]
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                double result = NativeMethods.GetCoefficient(fitter, n, m);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
                return result;
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetCoefficient(fitter, n, m, value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
            }
        }
        /// <summary>
        /// Indexer that allows us to access individual Zernike coefficients using double c[n] notation
        /// </summary>
        /// <param name="n">first index</param>
        [System.Runtime.CompilerServices.IndexerName("Value")]
        public unsafe double this[int n]
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                double result = NativeMethods.GetCoefficient(fitter, n);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
                return result;
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetCoefficient(fitter, n, value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
            }
        }
        /// <summary>
        /// Gets the RMS normalization factor for a set of Fringe Zernike Coefficients
        /// </summary>
        /// <param name="index">fit index</param>
        /// <returns>The RMS normalization factor</returns>
        public unsafe double GetRmsNormalization(int index)
        {
            NativeZernikeBaseFitter* fitter = zernikeFitter;
            if (fitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
            }
            double result = NativeMethods.GetRmsNormalization(fitter, index);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the partial RMS values for a set of Fringe Zernike Coefficients
        /// </summary>
        /// <param name="n">n index</param>
        /// <param name="m">m index</param>
        /// <returns>The partial RMS normalization</returns>
        public unsafe double GetPartialRms(int n, int m)
        {
            NativeZernikeBaseFitter* fitter = zernikeFitter;
            if (fitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
            }
            double result = NativeMethods.GetPartialRms(fitter, n, m);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
            }
            return result;
        }
        /// <summary>
        /// Get Partial RMS
        /// </summary>
        /// <param name="index">indxe</param>
        /// <returns>the partial RMS</returns>
        public unsafe double GetPartialRms(int index)
        {
            NativeZernikeBaseFitter* fitter = zernikeFitter;
            if (fitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
            }
            double result = NativeMethods.GetPartialRms(fitter, index);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the normalization factor for the given index
        /// </summary>
        /// <param name="n">n</param>
        /// <param name="m">m</param>
        /// <returns>the normalization factor</returns>
        public unsafe double GetNormalizationFactor(int n, int m)
        {
            NativeZernikeBaseFitter* fitter = zernikeFitter;
            if (fitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
            }
            double result = NativeMethods.GetNormalizationFactor(fitter, n, m);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
            }
            return result;
        }
        /// <summary>
        /// Get normalization factor
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>the normalization factor</returns>
        public unsafe double GetNormalizationFactor(int index)
        {
            NativeZernikeBaseFitter* fitter = zernikeFitter;
            if (fitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
            }
            double result = NativeMethods.GetNormalizationFactor(fitter, index);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the x component of the reference point
        /// </summary>
        public unsafe double RefX
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return NativeMethods.GetRefX(fitter);
            }
        }
        /// <summary>
        /// Gets the y component of the reference point.
        /// </summary>
        public unsafe double RefY
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return NativeMethods.GetRefY(fitter);
            }
        }
        /// <summary>
        /// This enum states what type of orientation is used
        /// </summary>
        public enum OrientationType
        {
            /// <summary>The enum for fitting with the Y axis flipped</summary>
            YFlip = 1,
            /// <summary> the enum fo the Y axis staying the same</summary>
            YSame = 0
        };

        /// <summary>
        /// This is the orientation type variable that's desired
        /// </summary>
        public unsafe OrientationType Orientation
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return (OrientationType)NativeMethods.GetOrientation(fitter);
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetOrientation(fitter, (NativeZernikeBaseFitter.OrientationType)value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
            }
        }
        /// <summary>
        /// An enum stating what Normalization type of either Rms or PV is desired
        /// </summary>
        public enum NormalizationType
        {
            /// <summary>Flag to indicate whether the basis is normalized to rms (independent of number of terms) </summary>
            Rms = 1,
            /// <summary>if Peak to Valley, the fit normalize to &lt; PV &gt;= 2</summary>
            PV = 0
        };

        public unsafe NormalizationType Normalization
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return (NormalizationType)NativeMethods.GetNormalization(fitter);
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetNormalization(fitter, (NativeZernikeBaseFitter.NormalizationType)value);
            }
        }
        /// <summary>
        /// Gets the number of terms that are fit
        /// </summary>
        public unsafe int FitCount
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return NativeMethods.GetFitCount(fitter);
            }
        }
        /// <summary>
        /// Gets the radius of the circle
        /// </summary>
        public unsafe double Radius
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return NativeMethods.GetRadius(fitter);
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetRadius(fitter, value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
            }
        }
        /// <summary>
        /// Gets the obscuration diameter
        /// </summary>
        public unsafe double ZoneOD
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return NativeMethods.GetZoneOD(fitter);
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetZoneOD(fitter, value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
            }
        }
        /// <summary>
        /// Gets the ID outer diameter
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public unsafe double ZoneID
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return NativeMethods.GetZoneID(fitter);
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetZoneID(fitter, value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
            }
        }

        /// <summary>
        /// Gets the circle that the user has calculated for the Zernike Fitter
        /// </summary>
        public unsafe Point3D Circle
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return new Point3D(NativeMethods.GetRefX(zernikeFitter), NativeMethods.GetRefY(zernikeFitter), NativeMethods.GetRadius(fitter));
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetCircle(fitter, value.X, value.Y, value.Z);
            }
        }

        /// <summary>
        /// Resets the data internally before refitting the new data
        /// </summary>
        /// <param name="arr">Point3DArray that we want to calculate the surface from</param>
        public unsafe void CalculateCircle(Point3DArray arr)
        {
            if (zernikeFitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
            }
            NativeMethods.CalculateCircle(zernikeFitter, arr.GetInternal());
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
            }
        }

        /// <summary>
        /// Calculates the circle to fit, considering only those points whose flags meet the first &amp; second modifiers.
        /// </summary>
        /// <param name="mat">The window that we want to calculate the surface from</param>
        public unsafe void CalculateCircle(IntWindow2D mat)
        {
            if (zernikeFitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
            }
            NativeMethods.CalculateCircle(zernikeFitter, mat.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
            }
        }

        /// <summary>
        /// Calculates the circle to fit, considering only those points whose flags meet the first &amp; second modifiers.
        /// </summary>
        /// <param name="mat">The window that we want to calculate the surface from</param>
        public unsafe void CalculateCircle(DoubleWindow2D mat)
        {
            if (zernikeFitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
            }
            NativeMethods.CalculateCircle(zernikeFitter, mat.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
            }
        }
        /// <summary>
        /// The different calculation schemes for calculating the minimum enclosed rectangle. 
        /// </summary>
        public enum AutoCircleSchemeType
        {
            /// <summary>Use auto circle with either truncation or no truncation and a Hybrid orientation.</summary>
            MinimumEnclosingRectangleHybridWithTruncation = 0, //MER_HYBRIDTRUNC
	        /// <summary>Use autocircle with no truncation end use a frybrid orientation</summary>
            MinimumEnclosingRectangleHybridNoTruncation = 1, // MER_HYBRID
        };

        public unsafe AutoCircleSchemeType AutoCircleScheme
        {
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return (AutoCircleSchemeType)NativeMethods.GetAutoCircleScheme(fitter);
            }
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetAutoCircleScheme(fitter, (NativeZernikeBaseFitter.AutoCircleSchemeType)value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
            }
        }
        /// <summary>
        /// Referes to whether you are currently calculating the circle. Like in minimal enclosed area
        /// </summary>
        public unsafe bool AutoCircle
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return NativeMethods.GetAutoCircle(fitter);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetAutoCircle(fitter, value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)zernikeFitter));
                }
            }
        }
        /// <summary>
        /// Set this flag to allow using multiple threads when fitting.
        /// </summary>
        public unsafe bool AllowMultipleThreads
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                return NativeMethods.GetAllowMultipleThreads(fitter);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                NativeZernikeBaseFitter* fitter = zernikeFitter;
                if (fitter == null)
                {
                    throw new System.ObjectDisposedException("ZernikeBaseFitter has already been disposed.");
                }
                NativeMethods.SetAllowMultipleThreads(fitter, value);
            }
        }

        /// <summary>
        /// If this is a managed object that is disposing, explicitly dispose
        /// the associated unmanaged objects
        /// </summary>
        /// <param name="isDisposing">
        /// true if this is a managed object that is disposing - then dispose
        /// of any associated unmanged objects of this class.
        /// 
        /// False if this is a managed class that is being garbage collected
        /// via the destructor
        /// </param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool isDisposing)
        {
            unsafe
            {
                zernikeFitter = null;
            }
            // always call the parent class last
            base.Dispose(isDisposing);
        }
    }

    /// <summary>
    /// Zernike Fitter by Fringe
    /// </summary>
    [System.Reflection.DefaultMember("Value")]
    public partial class ZernikeFringeFitter : ZernikeBaseFitter
    {
        /// <summary>
        /// The pointer for the zernike fringe fitter
        /// </summary>
        protected unsafe NativeZernikeFringeFitter* fitter;
        /// <summary>
        /// Copies the source fringe into this warp
        /// </summary>
        /// <param name="src">Source Zernike Fringe Fitter</param>
        public unsafe void Copy(ZernikeFringeFitter src)
        {
            NativeZernikeFringeFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeFringeFitter has already been disposed.");
            }
            if (null == src)
            {
                throw new System.ArgumentNullException("src", "Source ZernikeFringeFitter is null");
            }
            NativeMethods.CopyFringeFitter(ft, src.fitter);
        }
        /// <summary>
        /// The enum for the fit order type etc
        /// </summary>
        public enum FitOrderType : int
        {
            /// <summary>No order fit</summary>
            None = 0,
	        /// <summary>Twelth-Order polynomial fit</summary>
	        Twelfth = 12,
	        /// <summary>Tenth-Order polynomial fit</summary>
	        Tenth = 10,
	        /// <summary>Eight-Order polynomial fit</summary>
	        Eighth = 8,
	        /// <summary>Sixth-Order polynomial fit</summary>
	        Sixth = 6,
	        /// <summary>Fourth-Order polynomial fit</summary>
	        Fourth = 4,
	        /// <summary>Second-Order polynomial fit</summary>
	        Second = 2
        };

        /// <summary>
        /// Retrieves the FitOrder from the Zernike Fit Object, and assigns it to the FitOrderType
        /// </summary>
        public unsafe FitOrderType FitOrder
        {
            get
            {
                NativeZernikeFringeFitter* ft = fitter;
                if (ft == null)
                {
                    throw new System.ObjectDisposedException("ZernikeFringeFitter has already been disposed.");
                }
                return (FitOrderType)NativeMethods.GetFitOrder(ft);
            }
            set
            {
                NativeZernikeFringeFitter* ft = fitter;
                if (ft == null)
                {
                    throw new System.ObjectDisposedException("ZernikeFringeFitter has already been disposed.");
                }
                NativeMethods.SetFitOrder(ft, (NativeZernikeFringeFitter.FitOrderType)value);
                if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
                }
            }
        }
        /// <summary>
        /// Sets the order and recalculated the fits with the newly selected order
        /// </summary>
        /// <param name="order">the fit order type</param>
        public unsafe void SetOrderAndRecalculate(FitOrderType order)
        {
            NativeZernikeFringeFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeFringeFitter has already been disposed.");
            }
            NativeMethods.SetOrderAndRecalculate(ft, (NativeZernikeFringeFitter.FitOrderType)order);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
        }

        /// <summary>
        /// Gets the order of the specific Fit
        /// </summary>
        /// <param name="nfit">number of fits</param>
        /// <returns>the fit order type</returns>
        public unsafe int GetOrder(int nfit)
        {
            if (fitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeFringeFitter has already been disposed.");
            }
            NativeZernikeFringeFitter.FitOrderType order = NativeMethods.GetFitOrder(fitter, nfit);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return ((int)order);
        }

        /// <summary>
        /// Gets the number of terms that use that fit Order Type as its normalization factor
        /// </summary>
        /// <param name="order">The fit order thats desired</param>
        /// <returns>The number of terms for that fit order</returns>
        public unsafe int GetNumberTerms(FitOrderType order)
        {
            if (fitter == null)
            {
                throw new System.ObjectDisposedException("ZernikeFringeFitter has already been disposed.");
            }
            int n = NativeMethods.GetFringeNumberTerms(fitter, (NativeZernikeFringeFitter.FitOrderType)order);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return n;
        }
        /// <summary>
        /// If this is a managed object that is disposing, explicitly dispose
        /// the associated unmanaged objects
        /// </summary>
        /// <param name="isDisposing">
        /// true if this is a managed object that is disposing - then dispose
        /// of any associated unmanged objects of this class.
        /// 
        /// False if this is a managed class that is being garbage collected
        /// via the destructor
        /// </param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool isDisposing)
        {
            unsafe
            {
                fitter = null;
            }
            // always call the parent class last
            base.Dispose(isDisposing);
        }
    }

    /// <summary>
    /// Zernike Fitter By Standard
    /// </summary>
    [System.Reflection.DefaultMember("Value")]
    public partial class ZernikeStandardFitter : ZernikeBaseFitter
    {
        /// <summary>
        /// Max Fit Order
        /// </summary>
        public static int FitMax = 256;
        /// <summary>
        /// No order fitted
        /// </summary> 
        public static int FitNone = -1;

        /// <summary>
        /// The pointer that points to the current zernikestandardfitter
        /// </summary>
        protected unsafe NativeZernikeStandardFitter* fitter;
        /// <summary>
        /// Copies the source standard into this warp
        /// </summary>
        /// <param name="src">Source Zernike Standard Fitter</param>
        public unsafe void Copy(ZernikeStandardFitter src)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            if (null == src)
            {
                throw new System.ArgumentNullException("src", "Source ZernikeStandardFitter is null");
            }
            NativeMethods.CopyStandardFitter(ft, src.fitter);
        }
        /// <summary>
        /// Sets the underlying fit per N and M
        /// </summary>
        /// <param name="fitN">Fit order of the polynomial </param>
        /// <param name="fitM">Azimuthal-Order-Fit</param>
        public unsafe void SetFitNM(int fitN, int fitM)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            NativeMethods.SetFitNM(ft, fitN, fitM);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
        }
        /// <summary>
        /// Gets the fit per index
        /// </summary>
        /// <param name="terms">Number of Terms</param>
        /// <param name="fitM">the fit order</param>
        /// <returns>the fit n</returns>
        public unsafe int GetFitN(int terms, int fitM)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            int result = NativeMethods.GetFitN(ft, terms, fitM);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the fit per index
        /// </summary>
        /// <returns>the fit n</returns>
        public unsafe int GetFitN(int nTerms)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            int result = NativeMethods.GetFitN(ft, nTerms);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the fit index
        /// </summary>
        /// <returns>The fit N</returns>
        public unsafe int GetFitN()
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            return NativeMethods.GetFitN(ft);
        }

        /// <summary>
        /// Gets the fit m per the fitter
        /// </summary>
        /// <returns>the fit m per index</returns>
        public unsafe int GetFitM()
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            return NativeMethods.GetFitM(ft);
        }
        /// <summary>
        /// Get the cozernike coefficient index from a Zernike normalization index and Azimuthal-Order-Fit
        /// </summary>
        /// <param name="n">Normalization Index</param>
        /// <param name="m">AOF index</param>
        /// <param name="mCap">Maximum AOF that is permitted by the application (may be used to improved performance)</param>
        /// <returns>The co_zernike coefficient index</returns>
        public unsafe int GetCoefIndex(int n, int m, int mCap)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            int result = NativeMethods.GetCoefIndex(ft, n, m, mCap);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the number of Fringe terms given Fit order type N and M.
        /// </summary>
        /// <param name="fitN">Fit order of the polynoimal. The number of rows in the fit</param>
        /// <param name="fitM">Azimuthal order fit</param>
        /// <returns>Number of fringe terms to evaluate in polynomial</returns>
        public unsafe int GetNumberTerms(int fitN, int fitM)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            int result = NativeMethods.GetStandardNumberTerms(ft, fitN, fitM);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the MIndex of a specified fit
        /// </summary>
        /// <param name="index">the specific fit</param>
        /// <param name="mCap">Maximum AOF that is permitted</param>
        /// <returns>the fit m index that we are at</returns>
        public unsafe int GetMIndex(int index, int mCap)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            int result = NativeMethods.GetMIndex(ft, index, mCap);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the NIndex of a specific Fit
        /// </summary>
        /// <param name="index">The spefici fit</param>
        /// <param name="mCap">Maximum AOF that is permitted</param>
        /// <returns>the NIndex of that Fit</returns>
        public unsafe int GetNIndex(int index, int mCap)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            int result = NativeMethods.GetNIndex(ft, index, mCap);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return result;
        }
        /// <summary>
        /// Gets the RMS normalization factor for a set of Standard Zernike Coeffiicents
        /// </summary>
        /// <param name="index">Specific fit index</param>
        /// <param name="mCap">The maximum AOF that is ppermitted by the aplication (may be used to improve performanace)</param>
        /// <returns>The RMS normalization factor</returns>
        public unsafe double GetRmsNormalization(int index, int mCap)
        {
            NativeZernikeStandardFitter* ft = fitter;
            if (ft == null)
            {
                throw new System.ObjectDisposedException("ZernikeStandardFitter has already been disposed.");
            }
            double result = NativeMethods.GetRmsNormalization((NativeZernikeBaseFitter*)ft, index, mCap);
            if (NativeMethods.IsError(NativeMethods.GetStatus((NativeFitBase*)fitter)))
            {
                throw NativeMethods.CreateException(NativeMethods.GetStatus((NativeFitBase*)fitter));
            }
            return result;
        }
        /// <summary>
        /// If this is a managed object that is disposing, explicitly dispose
        /// the associated unmanaged objects
        /// </summary>
        /// <param name="isDisposing">
        /// true if this is a managed object that is disposing - then dispose
        /// of any associated unmanged objects of this class.
        /// 
        /// False if this is a managed class that is being garbage collected
        /// via the destructor
        /// </param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool isDisposing)
        {
            unsafe
            {
                fitter = null;
            }
            // always call the parent class last
            base.Dispose(isDisposing);
        }
    }
}
