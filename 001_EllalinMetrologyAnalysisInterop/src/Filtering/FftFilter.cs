using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
	/// <summary>
	/// Represents a class that performs FFT based filtering with multiple independent cutoffs.
	/// </summary>
	public partial class FftFilter : FilterBase, IStoppable
	{
		/// <summary>
		/// data pointer
		/// </summary>
		unsafe protected Ellalin.Metrology.Analysis.Core.Filtering.FftFilter* fftFilter;

		/// <summary>
		/// Validataion func
		/// </summary>
		unsafe protected void CheckError()
		{
			if ( fftFilter->IsError)
				throw fftFilter->GetFilterException(); 
		}

		/// <summary>
		/// Type of filtering surface to be used.
		/// </summary>
		public enum FilterSurface : int
		{
			None = -1,
			LowPass = 0 /**<* Low pass filter results in a high pass image */,
			HighPass = 1  /**<* High pass filter results in a low pass image */,
			BandPass = 2  /**<* Band pass filter is primary use */,
			BandStop = 3  /**<* Band stop filter results in a image with a particular wavelength removed. */
		}

		/// <summary>
		/// Cutoff type between high and low wavelengths
		/// </summary>
		public unsafe Filtering.FftCutoffShapeType CutoffShape
		{
			get
			{
				return (Filtering.FftCutoffShapeType) fftFilter->CutOffShape;
			}
			set
			{
				fftFilter->CutOffShape = (Analysis.Core.Filtering.FftCutoff.ShapeType) value;
			}
		}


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
		protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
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
		/// Performs an Fft Filter on a 2D matrix, producing three resultant matrices - low, high and band
		/// </summary>
		/// <param name="matrix">Matrix to be filtered</param>
		/// <param name="lowMat">low pass filtered matrix</param>
		/// <param name="highMat">High pass filtered matrix</param>
		/// <param name="bandMat"> Band pass filtered matrix</param>
		virtual public unsafe void Extract(IntWindow2D matrix, IntWindow2D lowMat, IntWindow2D highMat, IntWindow2D bandMat)
		{
			if ( null == (Object) matrix )	throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == (Object) lowMat )	throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == (Object) highMat ) throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == (Object) bandMat ) throw new System.NullReferenceException( "matrix reference is null" );
			CheckNull();
			fftFilter->Extract( matrix.GetInternalWin(), lowMat.GetInternalWin(), highMat.GetInternalWin(), bandMat.GetInternalWin());
			CheckError();
		}

		/// <summary>
		/// Performs an Fft Filter on a 2D matrix, produces three resultant matrices - low, high and band
		/// </summary>
		/// <param name="matrix">matrix to be filtered</param>
		/// <param name="lowMat">low pass filtered matrix</param>
		/// <param name="highMat">High pass filtered matrix</param>
		/// <param name="bandMat">Band pass filtered matrix</param>
		virtual public unsafe void Extract( DoubleWindow2D matrix, DoubleWindow2D lowMat, DoubleWindow2D highMat, DoubleWindow2D bandMat)
		{
			if ( null == (Object) matrix )	throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == (Object) lowMat )	throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == (Object) highMat ) throw new System.NullReferenceException( "matrix reference is null" );
			if ( null == (Object) bandMat ) throw new System.NullReferenceException( "matrix reference is null" );
			CheckNull();
			fftFilter->Extract( matrix.GetInternalWin(), lowMat.GetInternalWin(), highMat.GetInternalWin(), bandMat.GetInternalWin());
			CheckError();
		}




	}
}
