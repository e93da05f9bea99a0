/*
 * Exposes a core ArrayConvolveFilter through a pointer: FilterSize and FilterType read and write
 * it directly, enum values cross by numeric cast, and Dispose only forwards to the base class.
 */
using System;


namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
	public partial class ArrayConvolveFilter : ArrayFilterBase
	{
		unsafe protected Analysis.Core.Filtering.ArrayConvolveFilter * filter;

		public enum FilterMethod
		{
			None,
			Average,
			Median,
			Sigma
		};


		public unsafe int FilterSize
		{
			get
			{
				return filter->FilterSize;
			}
			set
			{
				// If the core filter rejects the size it raises an error flag, and its filter
				// exception is thrown here; the getter and the FilterType setter do no such check.
				filter->FilterSize = value;
				if ( filter->IsError )
					throw filter->GetFilterException();
			}
		}

		public unsafe FilterMethod FilterType
		{
			get
			{
				return (FilterMethod) filter->FilterType;
			}
			set
			{
				filter->FilterType = (Analysis.Core.Filtering.ArrayConvolveFilter.FilterMethod) value;
			}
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
