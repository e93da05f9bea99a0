using System;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Interop;


namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
	/// <summary>
	/// Basic convolve filters for Matrix
	/// </summary>
	public partial class ConvolveFilter : FilterBase, IStoppable
	{
		/// <summary>
		/// unmanged object pointer, ConvolveFilter
		/// </summary>
		unsafe protected Ellalin.Metrology.Analysis.Core.Filtering.ConvolveFilter* filter;

		/// <summary>
		/// Basic Filter type
		/// </summary>
		public enum FilterMethod
		{
			None,
			Average,
			Median,
			Sigma
		};
		
		/// <summary>
		/// Shape of filter kernel
		/// </summary>
		public enum KernelShapeType
		{
			Rectangle,
			Disk
		};

		
		/// <summary>
		/// Width of the kernel
		/// </summary>
		public unsafe int KernelWidth
		{
			get
			{
				return filter->KernelWidth;
			}
			set
			{
				filter->KernelWidth = value;
				if ( filter->IsError )
					throw filter->GetFilterException();
			}
		}
		
		/// <summary>
		/// height of the kernal
		/// </summary>
		public unsafe int KernelHeight
		{
			get
			{
				return filter->KernelHeight;
			}
			set
			{
				filter->KernelHeight = value;
				if ( filter->IsError )
					throw filter->GetFilterException();
			}
		}
		
		/// <summary>
		/// Radius of the kernel
		/// </summary>
		public unsafe double KernelRadius
		{
			get
			{
				return filter->KernelRadius;
			}
			set
			{
				filter->KernelRadius = value;
				if ( filter->IsError )
					throw filter->GetFilterException();
			}
		}
	
		
		/// <summary>
		/// Filter Type.NONE, Average, Median, Sigma
		/// </summary>
		public unsafe FilterMethod FilterType
		{
			get
			{
				return (ConvolveFilter.FilterMethod)filter->RadialFilterType;
			}
			set
			{
				filter->RadialFilterType = (Core.Filtering.ConvolveFilter.FilterMethod)value;
			}
		}
		
		

		/// <summary>
		/// Shape of the Kernal
		/// </summary>
		public unsafe KernelShapeType KernelShape
		{
			get
			{
				return (ConvolveFilter.KernelShapeType)filter->KernelShape;
			}
			set
			{
				filter->KernelShape = (Core.Filtering.ConvolveFilter.KernelShapeType)value;
			}
		}
		
		/// <summary>
		/// False: defalut - ignore bad pixels
		/// True: pixel = average of all pixel values in kernel (except outliers)
		/// </summary>
		public unsafe bool AvgBad
		{
			get
			{
				return filter->AvgBad;
			}
			set
			{
				filter->AvgBad = value;
			}
		}

		/// <summary>
		/// Flag for allowing multiple threads to filter
		/// </summary>
		public unsafe bool AllowMultipleThreads
		{
			get
			{
				unsafe
				{
					return filter->AllowMultipleThreads;
				}
			}
			set
			{
				unsafe
				{
					filter->AllowMultipleThreads = value; ;
				}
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
