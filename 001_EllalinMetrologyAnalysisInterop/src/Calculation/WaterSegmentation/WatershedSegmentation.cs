/*
 * Exposes settings and results of a native watershed segmentation object: grey value limit,
 * calculation method, pruning percentage and region count. Write-only properties hand region,
 * region-info and debug matrices to native code. Every property forwards directly to the native
 * object without range or error checks.
 */
using System;

using Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation;


namespace Ellalin.Metrology.Analysis.Interop.Calculation.WaterSegmentation
{
    public partial class WatershedSegmentation : IDisposable
    {
        unsafe Core.Calculation.WaterSegmentation.WatershedSegmentation* ws;

        /// <summary>
        /// Integer codes set once by the static constructor: 0 for watershed and 1 for watercourse.
        /// They are public mutable fields, so other code can change them.
        /// </summary>
        public static Int32 WatershedCalculationMethod;
        public static Int32 WatercourseCalculationMethod;

        static WatershedSegmentation()
        {
            WatercourseCalculationMethod = 1;
            WatershedCalculationMethod = 0;
        }

        public unsafe Int32 MaxGreyValue
        {
            get
            {
                return watershedsegmentation_get_max_grey_value(ws);
            }
            set
            {
                watershedsegmentation_set_max_grey_value(ws, value);
            }
        }

        public unsafe Int32 CalculationMethod
        {
            get
            {
                return watershedsegmentation_get_calculation_method(ws);
            }
            set
            {
                // Any integer is forwarded unchecked, with no test against the two static codes.
                watershedsegmentation_set_calculation_method(ws, value);
            }
        }

        public unsafe Int32 NrOfRegions
        {
            get
            {
                return watershedsegmentation_get_nr_of_regions(ws);
            }
        }

        public unsafe double WolfPruningPercentage
        {
            get
            {
                return watershedsegmentation_get_wolfpruning_percentage(ws);
            }
            set
            {
                watershedsegmentation_set_wolfpruning_percentage(ws, value);
            }
        }

        /// <summary>
        /// Write-only: value must not be null, because its internal matrix pointer is taken before
        /// the native call.
        /// </summary>
        public unsafe RegionIdMatrix2D WatersegmentationRegions
        {
            set
            {
                waterseg_set_region_image(ws, value.GetInternalMat());
            }
        }

        public unsafe RegionInfoArray WatersegmentationRegionsInfo
        {
            set
            {
                waterseg_set_regions_info(ws, value.GetInternal());
            }
        }

        public unsafe DoubleMatrix2D DebugOutput
        {
            set
            {
                waterseg_set_debug_output(ws, value.GetInternalMat());
            }
        }
 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
