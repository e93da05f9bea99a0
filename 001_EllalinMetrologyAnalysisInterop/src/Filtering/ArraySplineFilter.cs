/*
 * Forwards spline filtering of a DoubleArray to a core ArraySplineFilter held by pointer, with
 * properties reading and writing that object directly. Filter and both Extract overloads repeat
 * one sequence: the vector's X unit manager must be lateral and able to give micrometers, a pixel
 * size is derived from its lateral resolution and stored on the core filter, the core call runs,
 * and a core error becomes a thrown exception.
 */
using System;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.UnitConverter;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
	/// <summary>
	/// unmanaged ArraySplineFilter class.
	/// </summary>
	 unsafe public partial class ArraySplineFilter : ArrayFilterBase
	{
		/// <summary>
		/// unmanaged ArraySplineFilter object
		/// </summary>
		unsafe protected Analysis.Core.Filtering.ArraySplineFilter *splineFilter;

		/// <summary>
		/// Defines the type of curve to fit to the data
		/// </summary>
		public enum SplineType
		{
			/// <summary>
			/// Type casts these to the core SplineType by numeric value, so Normal must stay 1 and
			/// Robust 2.
			/// </summary>
			Normal = 1,
			Robust = 2
		}


		/// <summary>
		/// Different types of filtering algorithms
		/// </summary>
		public enum FilterSurface
		{
			/// <summary>
			/// FilterSurf casts to the core enum by number, so None must stay -1 and the others 0
			/// to 3.
			/// </summary>
			None = -1,
			LowPass = 0,
			HighPass = 1,
			BandPass = 2,
			BandStop = 3
		}


		/// <summary>
		/// Determines the curve to fit to the data. Normal uses a Savitsky-Golay filter and
		/// Robust uses an iterative method to reduce the amount of curvature instroduced into the data.
		/// </summary>
		public unsafe SplineType Type
		{
			get
			{
				return (SplineType)splineFilter->SType;
			}
			set
			{
				splineFilter->SType = (Analysis.Core.Filtering.ArraySplineFilter.SplineType)value;
			}
		}

		/// <summary>
		/// Sets current Filtering Surface to apply
		/// </summary>
		public unsafe FilterSurface FilterSurf
		{
			get
			{
				return (FilterSurface)splineFilter->FilterSurf;
			}
			set
			{
				splineFilter->FilterSurf = (Analysis.Core.Filtering.ArraySplineFilter.FilterSurface)value;
			}
		}

		
		/// <summary>
		/// The setters for this and the three following limits assign the value straight to the
		/// core filter and check no error flag.
		/// </summary>
		public unsafe double FreqFloorMM
		{
			get
			{
				return splineFilter->FreqFloor;
			}
			set
			{
				splineFilter->FreqFloor = value;
			}
		}

		public unsafe double WavelengthCeilingMM
		{
			get
			{
				return splineFilter->WavelengthCeiling;
			}
			set
			{
				splineFilter->WavelengthCeiling =value;
			}
		}

		public unsafe double FreqCeilingMM
		{
			get
			{
				return splineFilter->FreqCeiling;
			}
			set
			{
				splineFilter->FreqCeiling = value;
			}
		}

		public unsafe double WavelengthFloorMM
		{
			get
			{
				return splineFilter->WavelengthFloor;
			}
			set
			{
				splineFilter->WavelengthFloor = value;
			}

		}


		/// <summary>
		/// If either unit check fails, AnalysisLibException with BadParam is thrown before the core
		/// filter is touched, so PixelSize keeps its earlier value.
		/// </summary>
		public override unsafe void Filter( DoubleArray vector )
		{
			// The category test runs first, so the cast to LateralConverter on the next line is
			// only reached for lateral unit managers.
			if ( vector.XUnitMngr.GetInternal()->Category != UnitCategory.Lateral ) throw new AnalysisLibException( "Filtering must have a valid lateral converter which can converter to microns.", (uint)AnalysisErrorCode.BadParam );
			LateralConverter length = (LateralConverter) UnitConverter.MakeConverter(vector.XUnitMngr.GetInternal()->manager);
			if ( !length.IsUnitValid( Unit.MicroMeters )) throw new AnalysisLibException( "Filtering must have a valid lateral converter which can converter to microns.", (uint)AnalysisErrorCode.BadParam );
			// Scales the lateral resolution by 1e6; for example, a LateralRes of 2.5e-6 gives a
			// pixel size of 2.5.
			Double pixelSize = (length.LateralRes * 1000000);
			
			// Set on every call so that the core filter uses this vector's spacing rather than one
			// left over from an earlier call.
			splineFilter->PixelSize = pixelSize;
			splineFilter->Filter( vector.GetInternal() );
			
			// The core call signals failure through IsError, and GetFilterException supplies the
			// exception thrown here.
			if ( splineFilter->IsError ) throw splineFilter->GetFilterException();
		}

		/// <summary>
		/// Same unit checks and pixel-size step as Filter, then the core fills the low, high and
		/// band arrays.
		/// </summary>
		virtual public unsafe void Extract( DoubleArray vector, DoubleArray lowArray, DoubleArray highArray, DoubleArray bandArray )
		{
			if ( vector.XUnitMngr.GetInternal()->Category != UnitCategory.Lateral ) throw new AnalysisLibException( "Filtering must have a valid lateral converter which can converter to microns.", (uint)AnalysisErrorCode.BadParam );
			LateralConverter length = (LateralConverter) UnitConverter.MakeConverter(vector.XUnitMngr.GetInternal()->manager);
			if ( !length.IsUnitValid( Unit.MicroMeters )) throw new AnalysisLibException( "Filtering must have a valid lateral converter which can converter to microns.", (uint)AnalysisErrorCode.BadParam );
			Double pixelSize = (length.LateralRes * 1000000);
			
			splineFilter->PixelSize = pixelSize;
			splineFilter->Extract( vector.GetInternal(), lowArray.GetInternal(), highArray.GetInternal(), bandArray.GetInternal() );
			
			if ( splineFilter->IsError ) throw splineFilter->GetFilterException();
		}


		virtual public unsafe void Extract( DoubleArray vector, DoubleArray lowArray, DoubleArray highArray )
		{
			if ( vector.XUnitMngr.GetInternal()->Category != UnitCategory.Lateral ) throw new AnalysisLibException( "Filtering must have a valid lateral converter which can converter to microns.", (uint)AnalysisErrorCode.BadParam );
			LateralConverter length = (LateralConverter) UnitConverter.MakeConverter(vector.XUnitMngr.GetInternal()->manager);
			if ( !length.IsUnitValid( Unit.MicroMeters )) throw new AnalysisLibException( "Filtering must have a valid lateral converter which can converter to microns.", (uint)AnalysisErrorCode.BadParam );
			Double pixelSize = (length.LateralRes * 1000000);
			
			splineFilter->PixelSize = pixelSize;
			splineFilter->Extract( vector.GetInternal(), lowArray.GetInternal(), highArray.GetInternal()  );
			
			if ( splineFilter->IsError ) throw splineFilter->GetFilterException();
		}


		#region IDisposable Members

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both branches forward the flag to base.Dispose; the finally makes the base call run
			// even if code in the try throws.
			if ( disposing )
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
                base.Dispose(false);
			}
		}

		#endregion
	}

	
}
