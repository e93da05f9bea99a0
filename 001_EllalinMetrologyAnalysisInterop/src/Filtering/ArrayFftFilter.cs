using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Spectrometry;
using Ellalin.Metrology.Analysis.Interop.Filtering;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Regions;
using Ellalin.Metrology.Analysis.Core.Filtering;
using Ellalin.Metrology.Analysis.Core.UnitConverter;
using Ellalin.Metrology.Analysis.Core.Spectrometry;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
	/// <summary>
	/// One dimensional FFT filtering class.
	/// </summary>
	public unsafe partial class ArrayFftFilter : ArrayFilterBase
	{
		/// <summary>
		/// unmanaged ArrayFftFilter
		/// </summary>
		unsafe protected Analysis.Core.Filtering.ArrayFftFilter *fftFilter;

		unsafe private void CheckError()
		{
			if (fftFilter->IsError)
				throw fftFilter->GetFilterException();
		}

		/// <summary>
		/// Filtering Algorithm to apply
		/// </summary>
		public enum FilterSurface
		{
			None = -1,
			LowPass = 0,
			HighPass = 1,
			BandPass = 2,
			BandStop = 3
		}

		/// <summary>
		/// Determines the low pass filtering Algorithm
		/// </summary>
		public unsafe FilterSurface FilterSurf
		{
			get
			{
				return (FilterSurface)fftFilter->FilterSurf;
			}
			set
			{
				fftFilter->FilterSurf = (Analysis.Core.Filtering.ArrayFftFilter.FilterSurface)value;
			}
		}

		/// <summary>
		/// Cutoff shape between low and high frequencies
		/// </summary>
		public unsafe FftCutoffShapeType CutoffShape
		{
			get
			{
				return (FftCutoffShapeType) fftFilter->CutoffShape;
			}
			set
			{
				fftFilter->CutoffShape = (Analysis.Core.Filtering.FftCutoff.ShapeType)value;
			}
		}

		/// <summary>
		/// Enumeration to Pre-processing to be applied
		/// </summary>
		public unsafe Analysis.Interop.Spectrometry.PreprocessingType PreprocessingMethod
		{
			get
			{
				return (Analysis.Interop.Spectrometry.PreprocessingType) fftFilter->PreprocessingMethod;
			}
			set
			{
				fftFilter->PreprocessingMethod = (Analysis.Core.Spectrometry.PreprocessingType) value;
			}
		}

		/// <summary>
		/// Enumeration for FFT window function
		/// </summary>
		public unsafe Analysis.Interop.Spectrometry.FftWindowType WindowFunction
		{
			get
			{
				return (Analysis.Interop.Spectrometry.FftWindowType)fftFilter->WindowFunction;
			}
			set
			{
				fftFilter->WindowFunction = (Analysis.Core.Spectrometry.FftWindow.FftWindowType)value;
			}
		}

		public unsafe Analysis.Interop.Spectrometry.FftPadding1DType Padding
		{
			get
			{
				return (Analysis.Interop.Spectrometry.FftPadding1DType) fftFilter->Padding;
			}
			set
			{
				fftFilter->Padding = (Analysis.Core.Spectrometry.FftPadding1DType) value;
			}
		}


		/// <summary>
		/// Performs a single filter on a single 1 dimensional vector, producing three resultant vectors.
		/// </summary>
		virtual public unsafe void Extract( DoubleArray vector, DoubleArray lowArray, DoubleArray highArray, DoubleArray bandArray )
		{
			fftFilter->Extract( vector.GetInternal(), lowArray.GetInternal(), highArray.GetInternal(), bandArray.GetInternal() );
			if ( fftFilter->IsError ) throw fftFilter->GetFilterException();
		}


		/// <summary>
		/// Performs a single filter on a single 1 dimensional vector, producing two resultant vectors.
		/// </summary>
		virtual public unsafe void Extract( DoubleArray vector, DoubleArray lowArray, DoubleArray highArray )
		{
			fftFilter->Extract( vector.GetInternal(), lowArray.GetInternal(), highArray.GetInternal() );
			if ( fftFilter->IsError) throw fftFilter->GetFilterException();
		}
 
		#region IDisposable Members

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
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

		

		#endregion
	}
}
