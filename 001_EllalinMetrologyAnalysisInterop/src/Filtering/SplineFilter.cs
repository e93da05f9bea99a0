using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
	/// <summary>
	/// Spline filter - 
	/// Removes continuous curvature like pizza cutter across diameter, tip to tip
	/// on a circle
	/// </summary>
	public partial class SplineFilter : FilterBase, IStoppable
	{
		/// <summary>
		/// data member
		/// </summary>
		unsafe protected Core.Filtering.SplineFilter* coreFilter;

		/// <summary>
		/// validation function
		/// </summary>
		unsafe protected void CheckError()
		{
			if ( coreFilter->IsError)
				throw coreFilter->GetFilterException();
		}


		/// <summary>
		/// Highest Order of Surface type to be used
		///
		/// </summary>
		public enum FilterSurface : int
		{
			None = -1,
			LowPass = 0,
			HighPass = 1,
			BandPass = 2,
			BandStop = 3
		}

		/// <summary>
		/// Type of Spline Filter 
		/// Fot 1.0 - Normal == MidRange,  Robust == MidRange2
		/// </summary>
		public enum SplineType
		{
			Normal = 1,
			Robust = 2
		}

        /// <summary>
        /// Wavelength threshold at which the digital filter can accurately represent the filter shape.
        /// </summary>
        public static double WavelengthPixReasonableMin = Core.Filtering.SplineFilter.WavelengthPixReasonableMin;

		/// <summary>
		/// Running flag
		/// </summary>
		public virtual bool IsRunning
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Termination request
		/// </summary>
		public virtual void Stop()
		{
		}

		/// <summary>
		/// Dtor.
		/// </summary>
		/// <param name="disposing"></param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing)
		{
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

		/// <summary>
		/// Performs a Spline Filter on a 2D matrix, producing three resultant matrices - low, high and band
		/// </summary>
		/// <param name="matrix">Matrix to be filtered</param>
		/// <param name="lowMat">low pass filtered matrix</param>
		/// <param name="highMat">High pass filtered matrix</param>
		/// <param name="bandMat"> Band pass filtered matrix</param>
		virtual public unsafe void Extract(IntWindow2D matrix, IntWindow2D lowMat, IntWindow2D highMat, IntWindow2D bandMat)
		{
			if ( null == matrix )	throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == lowMat )	throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == highMat ) throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == bandMat ) throw new System.NullReferenceException( "matrix reference is null" );
			CheckNull();
			coreFilter->Extract( matrix.GetInternalWin(), lowMat.GetInternalWin(), highMat.GetInternalWin(), bandMat.GetInternalWin());
			CheckError();
		}

		/// <summary>
		/// Performs a Spline Filter on a 2D matrix, produces three resultant matrices - low, high and band
		/// </summary>
		/// <param name="matrix">matrix to be filtered</param>
		/// <param name="lowMat">low pass filtered matrix</param>
		/// <param name="highMat">High pass filtered matrix</param>
		/// <param name="bandMat">Band pass filtered matrix</param>
		virtual public unsafe void Extract( DoubleWindow2D matrix, DoubleWindow2D lowMat, DoubleWindow2D highMat, DoubleWindow2D bandMat)
		{
			if ( null == matrix )	throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == lowMat )	throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == highMat ) throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == bandMat ) throw new System.NullReferenceException( "matrix reference is null" );
			CheckNull();
			coreFilter->Extract( matrix.GetInternalWin(), lowMat.GetInternalWin(), highMat.GetInternalWin(), bandMat.GetInternalWin());
			CheckError();
		}


	}
}
