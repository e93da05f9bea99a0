using System;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Interop;


namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
	/// <summary>
	/// Basic convolve filters for Matrix
	/// </summary>
	public partial class ConvolveKernelFilter : FilterBase, IStoppable
	{
		/// <summary>
		/// unmanged object pointer, ConvolveKernelFilter
		/// </summary>
		unsafe protected Ellalin.Metrology.Analysis.Core.Filtering.ConvolveKernelFilter* filter;

		/// <summary>
		/// Specify a 2d matrix filter
		/// </summary>
		public enum FilterMethod
		{
			None,
			Same
		};
	
	
		/// <summary>
		/// Filter Type.NONE, Same
		/// </summary>
		public unsafe FilterMethod FilterType
		{
			get
			{
				return (ConvolveKernelFilter.FilterMethod)filter->FilterType;
			}
			set
			{
				filter->FilterType = (Core.Filtering.ConvolveKernelFilter.FilterMethod)value;
			}
		}
		
		/// <summary>
		/// Sets the scale factor used to weight the image after the convolution sum. 
		/// </summary>
		/// <param name="value">Integer type weighting value</param>
		public unsafe void SetWeightingFactor( Int32 value )
		{
			filter->SetWeightingFactor( value );
		}
		/// <summary>
		/// Sets the scale factor used to weight the image after the convolution sum.
		/// </summary>
		/// <param name="value">Double type weighting value.</param>
		public unsafe void SetWeightingFactor( Double value )
		{
			filter->SetWeightingFactor( value );
		}
		
		/// <summary>
		/// Sets the convolution filter kernel matrix with an array of 32 bit integers.
		/// </summary>
		/// <param name="value">Integer array kernel.</param>
		public void SetKernel( Int32[,] value )
		{
			IntMatrix2D matrix = null;
			try
			{
				int columns = value.GetUpperBound( 1 ) + 1;
				int rows = value.GetUpperBound( 0 ) + 1;
				matrix = new IntMatrix2D( columns, rows );
				for ( int i = 0; i < rows; ++i )
				{
					for ( int j = 0; j < columns; ++j )
					{
						matrix[i,j] = value[i,j];
					}
				}
				SetKernel( matrix );
			}
			finally
			{
				if ( matrix != null )
				{
					((IDisposable)matrix).Dispose();
				}
			}
		}
		/// <summary>
		/// Sets the convolution filter kernel matrix with an array of 64 bit double values.
		/// </summary>
		/// <param name="value">Double array kernel.</param>
		public void SetKernel( Double[,] value )
		{
			DoubleMatrix2D matrix = null;
			try
			{
				int columns = value.GetUpperBound( 1 ) + 1;
				int rows = value.GetUpperBound( 0 ) + 1;
				matrix = new DoubleMatrix2D( columns, rows );
				for ( int i = 0; i < rows; ++i )
				{
					for ( int j = 0; j < columns; ++j )
					{
						matrix[i,j] = value[i,j];
					}
				}
				SetKernel( matrix );
			}
			finally
			{
				if ( matrix != null )
				{
					((IDisposable)matrix).Dispose();
				}
			}
		}

		/// <summary>
		/// Sets the convolution filter kema with an 32 bit integer array element
		/// </summary>
		/// <param name="value">Int Matrix with the kernel values.</param>
		public unsafe void SetKernel( IntMatrix2D value )
		{
			filter->SetKernel( value.GetInternalMat() );
		}

		/// <summary>
		/// Sets the convolution filter kema with an 64 bit double array element
		/// </summary>
		/// <param name="value">Double Matrix with the kernel values.</param>
		public unsafe void SetKernel( DoubleMatrix2D value)
		{
			filter->SetKernel( value.GetInternalMat() );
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
		protected override void Dispose( [MarshalAs(UnmanagedType.U1)]bool disposing)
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
	}
}
