/*
 * Owns a native material probability object allocated in unmanaged memory and drives its
 * computations from a material ratio curve. Callers either set the sMin, sMax and sStep range and
 * call a Calculate overload, or build and normalize the curve with BuildMaterialProbabilityCurve.
 * They then read the parameters, uncertainties, asymptotes and curve points through getters that
 * only query the native object. Errors are checked once, after the final native step of each entry
 * point, and raised as managed exceptions. Disposal or finalization destroys the native object and
 * frees its memory.
 */
using System;
using System.Runtime.InteropServices;

using Ellalin.Metrology.Analysis.Core.Calculation.Texture;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    public partial class MaterialProbability : IDisposable
    {
        /// <summary>
        /// Native object placed in memory from AllocHGlobal. It is non-null from successful
        /// construction until Dispose(true) sets it to null, and members pass it to native code
        /// without a null check.
        /// </summary>
        unsafe Core.Calculation.Texture.MatProb* mp;

        /// <summary>
        /// Two-step construction: raw unmanaged memory the size of MatProb is allocated, then
        /// new_material_probability initializes an object in it and returns the pointer kept in mp.
        /// </summary>
        public unsafe MaterialProbability()
        {
            Core.Calculation.Texture.MatProb* tmpmp =
            (Core.Calculation.Texture.MatProb *)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(Core.Calculation.Texture.MatProb));

            try
            {
                // Calls the native constructor only when the allocated block is non-null.
                if (tmpmp != null)
                {
                    mp = new_material_probability(tmpmp);
                }
                else
                {
                    mp = null;
                }
            }
            // safeguard against .net exceptions 
            finally
            {
                // Runs whether or not new_material_probability throws. If mp is still null, the
                // block is released here so nothing leaks; if construction succeeded, the memory
                // belongs to mp and is freed only on disposal. FreeHGlobal on a null pointer does
                // nothing.
                if (mp == null)
                { System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)tmpmp); }
            }


        }

        /// <summary>
        /// Finalizer path: Dispose(false) releases the native object when the instance was never
        /// disposed.
        /// </summary>
        ~MaterialProbability()
        {
            Dispose(false);
        }

        private unsafe void DestroyNative()
        {
            Core.Calculation.Texture.MatProb* mprobPtr = mp;
            if (mprobPtr != null)
            {
                delete_material_probability(mprobPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)mprobPtr);
            }
        }

        /// <summary>
        /// Used by Dispose(false). It destroys the native object first and only then returns its
        /// memory; freeing the block before the native destructor ran would leave the destructor
        /// working on released memory.
        /// </summary>
        private unsafe void FinalizeNative()
        {
            Core.Calculation.Texture.MatProb* mprobPtr = mp;
            if (mprobPtr != null)
            {
                delete_material_probability(mprobPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)mprobPtr);
            }
        }

        /// <summary>
        /// Twelve comma-separated values in the order Sul, Sll, Suv, Slv, Hul, Hll, Huv, Hlv, Rpq,
        /// Rvq, Rmq, Sp, each read from native code at call time.
        /// </summary>
        public unsafe override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}",
                material_probability_get_Sul(mp), material_probability_get_Sll(mp),
                material_probability_get_Suv(mp), material_probability_get_Slv(mp),
                material_probability_get_Hul(mp), material_probability_get_Hll(mp),
                material_probability_get_Huv(mp), material_probability_get_Hlv(mp),
                material_probability_get_Rpq(mp), material_probability_get_Rvq(mp),
                material_probability_get_Rmq(mp), material_probability_get_Sp(mp));
        }

        #region Methods

        /// <summary>
        /// Number of points for Material probability curve
        /// Sets the number of discreet points to calculate for the material probability curve. 
        /// </summary>
        public unsafe int Size
        {
            get
            {
                return material_probability_get_size(mp);
            }
            // Size is passed straight to native code; setting it does not trigger a recalculation,
            // unlike the sMin, sMax and sStep setters.
            set
            {
                material_probability_set_size(mp, value);
            }
        }


        /// <summary>
        /// Gets the material probability curve points distribution
        /// </summary>
        /// <returns>x is Sp and y Tp</returns>
        public unsafe Point3DArray MpCurve
        {
            get
            {

                // A new Point3DArray is created on every read and filled by the native call, so
                // each access returns a separate instance.
                Point3DArray res = new Point3DArray();
                material_proability_get_mp_curve(mp, res.GetInternal());
                return res;
            }
        }

        /// <summary>
        /// Same pattern as MpCurve, but filled through the normalized-curve native call.
        /// </summary>
        public unsafe Point3DArray MpNormalized
        {
            get
            {

                Point3DArray res = new Point3DArray();
                material_probability_get_mp_normalized(mp, res.GetInternal());
                return res;
            }
        }



        /// <summary>
        /// Performs all calculations and saves the results internally.
        /// </summary>
        /// <param name="materialRatio">
        /// Material ratio curve as calculated by MaterialRatio class.
        /// </param>
        /// <param name="sMin">Minimum material probability ratio.</param>
        /// <param name="sMax">Maximum material probability ratio.</param>
        /// <param name="sStep">Material probability ratio step.</param>
        public unsafe void Calculate(MaterialRatio.MaterialRatioCurve materialRatio, double sMin, double sMax, double sStep)
        {
            // Order of steps: step, max and min are stored, material_probability_calculate runs on
            // them, and only then does the single-argument overload pass the material ratio curve
            // and check for errors. No error is checked between these native calls; the check in
            // Calculate(materialRatio) is the only one.
            material_probability_set_sstep(mp, sStep);
            material_probability_set_smax(mp, sMax);
            material_probability_set_smin(mp, sMin);
            material_probability_calculate(mp);
            Calculate(materialRatio);
        }

        /// <summary>
        /// Performs all calculations and saves the results internally.
        /// </summary>
        /// <param name="materialRatio">
        /// Material ratio curve as calculated by MaterialRatio class.
        /// </param>
        /// <param name="sMin">Minimum material probability ratio.</param>
        /// <param name="sMax">Maximum material probability ratio.</param>
        public unsafe void Calculate(MaterialRatio.MaterialRatioCurve materialRatio, double sMin, double sMax)
        {
            // Two-limit form: sStep keeps whatever value the native object already holds.
            material_probability_set_smax(mp, sMax);
            material_probability_set_smin(mp, sMin);
            material_probability_calculate(mp);
            Calculate(materialRatio);
        }

        /// <summary>
        /// Performs all calculations and saves the results internally.
        /// </summary>
        /// <param name="materialRatio">
        /// Material ratio curve as calculated by MaterialRatio class.
        /// </param>
        public unsafe void Calculate(MaterialRatio.MaterialRatioCurve materialRatio)
        {
            // The curve's internal pointer is handed to native code, so materialRatio must not be
            // null.
            material_probability_calculate_p_c(mp, materialRatio.GetInternal());

            // Single error check for the whole sequence, whichever overload led here.
            if (srz_has_error(material_probability_get_error(mp)))
            {
                throw interop_error_get_exception(material_probability_get_error(mp));
            }
        }


        /// <summary>
        /// Performs all calculations and saves the results internally.
        /// </summary>
        /// <param name="materialRatio">
        /// Material ratio curve as calculated by MaterialRatio class.
        /// </param>
        /// <param name="sMin">Minimum material probability ratio.</param>
        /// <param name="sMax">Maximum material probability ratio.</param>
        /// <param name="sStep">Material probability ratio step.</param>
        public unsafe void Calculate(Point3DArray materialRatio, double sMin, double sMax, double sStep)
        {
            // Point3DArray form of the three-parameter overload, with the same setter order and
            // the same final delegation.
            material_probability_set_sstep(mp, sStep);
            material_probability_set_smax(mp, sMax);
            material_probability_set_smin(mp, sMin);
            material_probability_calculate(mp);
            Calculate(materialRatio);
        }

        /// <summary>
        /// Performs all calculations and saves the results internally.
        /// </summary>
        /// <param name="materialRatio">
        /// Material ratio curve as calculated by MaterialRatio class.
        /// </param>
        /// <param name="sMin">Minimum material probability ratio.</param>
        /// <param name="sMax">Maximum material probability ratio.</param>
        public unsafe void Calculate(Point3DArray materialRatio, double sMin, double sMax)
        {
            // Point3DArray form with only the two limits; sStep stays unchanged.
            material_probability_set_smax(mp, sMax);
            material_probability_set_smin(mp, sMin);
            material_probability_calculate(mp);
            Calculate(materialRatio);
        }

        /// <summary>
        /// Performs all calculations and saves the results internally.
        /// </summary>
        /// <param name="materialRatio">
        /// Material ratio curve as calculated by MaterialRatio class.
        /// </param>
        public unsafe void Calculate(Point3DArray materialRatio)
        {
            // Accepts a raw point array as the material ratio curve instead of a
            // MaterialRatioCurve; the native call and error check are the same.
            material_probability_calculate_p_c(mp, materialRatio.GetInternal());

            if (srz_has_error(material_probability_get_error(mp)))
            {
                throw interop_error_get_exception(material_probability_get_error(mp));
            }
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Filled by the same native call as MpCurve, again in a freshly created array.
        /// </summary>
        public unsafe Point3DArray MpData
        {
            get
            {

                Point3DArray res = new Point3DArray();
                material_proability_get_mp_curve(mp, res.GetInternal());
                return res;
            }
        }

        /// <summary>
        /// Filled by the same native call as MpNormalized.
        /// </summary>
        public unsafe Point3DArray MpNormalizedData
        {
            get
            {

                Point3DArray res = new Point3DArray();
                material_probability_get_mp_normalized(mp, res.GetInternal());
                return res;
            }
        }

        public unsafe double sMin
        {
            get
            {
                return material_probability_get_smin(mp);
            }
            // Setting sMin immediately reruns material_probability_calculate with the new lower
            // limit; no error check follows here.
            set
            {
                material_probability_set_smin(mp, value);
                material_probability_calculate(mp);
            }
        }
        /// <summary>
        /// Tthreshold is stored without a recalculation, unlike sMin, sMax and sStep.
        /// </summary>
        public unsafe double Tthreshold
        {
            get
            {
                return material_probability_get_tthreshold(mp);
            }
            set
            {
                material_probability_set_tthreshold(mp, value);
            }
        }
        public unsafe double sMax
        {
            get
            {
                return material_probability_get_smax(mp);
            }
            // Like sMin, setting sMax reruns material_probability_calculate at once.
            set
            {
                material_probability_set_smax(mp, value);
                material_probability_calculate(mp);
            }
        }
        public unsafe double sStep
        {
            get
            {
                return material_probability_get_sstep(mp);
            }
            // Setting sStep also reruns the calculation, so changing all three limits through
            // properties runs it three times.
            set
            {
                material_probability_set_sstep(mp, value);
                material_probability_calculate(mp);
            }
        }
        

        /// <summary>
        /// These getters only query the native object: they neither calculate nor check for errors,
        /// so a Calculate overload or BuildMaterialProbabilityCurve has to run first.
        /// </summary>
        public unsafe double GetSupl()
        {
            return material_probability_get_Sul(mp);
        }

        public unsafe double GetSlpl()
        {
            return material_probability_get_Sll(mp);
        }

        public unsafe double GetSuvl()
        {
            return material_probability_get_Suv(mp);
        }

        public unsafe double GetSlvl()
        {
            return material_probability_get_Slv(mp);
        }

        public unsafe double GetHeightUpl()
        {
            return material_probability_get_Hul(mp);
        }

        public unsafe double GetHeightLpl()
        {
            return material_probability_get_Hll(mp);
        }
        public unsafe double GetHeightUvl()
        {
            return material_probability_get_Huv(mp);
        }

        public unsafe double GetHeightLvl()
        {
            return material_probability_get_Hlv(mp);
        }

        public unsafe double GetRpq()
        {
            return material_probability_get_Rpq(mp);
        }

        public unsafe double GetRvq()
        {
            return material_probability_get_Rvq(mp);
        }
        public unsafe double GetRmq()
        {
            return material_probability_get_Rmq(mp);
        }
        /// <summary>
        /// Returns the native Sp value, the last entry in ToString's output.
        /// </summary>
        public unsafe double GetPlateauToValleyTransitionS()
        {
            return material_probability_get_Sp(mp);
        }
        /// <summary>
        /// Fills the two caller-supplied fitters through their internal polynomial fit pointers;
        /// both must be non-null, and no error check follows.
        /// </summary>
        public unsafe void GetAsymptots(ArrayPolyFitter asymptote1, ArrayPolyFitter asymptote2)
        {
            material_probability_get_asymptot(mp, asymptote1.GetInternalPolyFit(),
                asymptote2.GetInternalPolyFit());
        }
        /// <summary>
        /// Uncertainty getters, like the others, read native values without calculating or checking
        /// errors.
        /// </summary>
        public unsafe double GetUncertaintyRpq()
        {
            return material_probability_get_uncertainty_Rpq(mp);
        }
        public unsafe double GetUncertaintyRvq()
        {
            return material_probability_get_uncertainty_Rvq(mp);
        }
        public unsafe double GetUncertaintyRvqRelative()
        {
            return material_probability_get_uncertainty_Rvq_rel(mp);
        }

        public unsafe double GetUncertaintyRpqRelative()
        {
            return material_probability_get_uncertainty_Rpq_rel(mp);
        }
        /// <summary>
        /// Stores step, min and max in that order, runs material_probability_calculate, then builds
        /// and normalizes the curve through the single-argument overload.
        /// </summary>
        public unsafe void BuildMaterialProbabilityCurve(Point3DArray materialRatio, double sMin, double sMax, double sStep)
        {
            material_probability_set_sstep(mp, sStep);
            material_probability_set_smin(mp, sMin);
            material_probability_set_smax(mp, sMax);
            material_probability_calculate(mp);
            BuildMaterialProbabilityCurve(materialRatio);
        }

        public unsafe void BuildMaterialProbabilityCurve(Point3DArray materialRatio)
        {
            // Builds the curve from the given material ratio points, then normalizes it. Both
            // native steps run before the one error check, so an error raised by the build is
            // reported only after normalization has also run.
            material_probability_build_mp_tp_curve(mp, materialRatio.GetInternal());
            material_probability_normilization(mp);
            
            if (srz_has_error(material_probability_get_error(mp)))
            {
                throw interop_error_get_exception(material_probability_get_error(mp));
            }
        }

        public unsafe void ParametersFixedLimits(double supl, double slpl,
                double suvl, double slvl)
        {
            // Computes parameters from four fixed limits, passed in the order supl, slpl, suvl,
            // slvl, then checks the native error object.
            material_probability_parameters_fixed_limits(mp, supl, slpl,
                suvl, slvl);

            if (srz_has_error(material_probability_get_error(mp)))
            {
                throw interop_error_get_exception(material_probability_get_error(mp));
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// With disposing=true, the native object is destroyed and freed and mp is set to null, so
        /// a second Dispose finds null and does nothing. With disposing=false, the work goes to
        /// FinalizeNative.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                Core.Calculation.Texture.MatProb* mprobPtr = mp;
                if (mprobPtr != null)
                {
                    // The native destructor must run before FreeHGlobal returns the memory the
                    // object lives in.
                    delete_material_probability(mprobPtr);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)mprobPtr);
                }
                mp = null;
            }
            else
            {
                FinalizeNative();
            }
        }

        /// <summary>
        /// Disposes, then suppresses finalization so the finalizer will not destroy the same native
        /// object a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

#pragma warning disable 1591

        #endregion
    }
}
#pragma warning restore 1591
