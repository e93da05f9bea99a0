using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

// Disable XML comment warnings
#pragma warning disable 1591

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public partial class ArrayGaussianFitter: ArrayNonLinearFitter
    {
        #region INTERNAL DATA

        protected unsafe Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* fitter;
		
		#endregion

		#region PUBLIC PROPERTIES


		public unsafe double X0
		{ 
			get
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* fitter = this.fitter;	// Alias for fitter to prevent updates to fitter member during property read.
				if (fitter == null)
				{
					throw new ObjectDisposedException("ArrayGaussianFitter has already been disposed.");
				}
				return BindingFcns.ArrayGaussianFitter_GetX0(fitter);
			}
			set
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* fitter = this.fitter;	// Alias for fitter to prevent updates to fitter member during property write.
				if (fitter == null)
				{
					throw new ObjectDisposedException("ArrayGaussianFitter has already been disposed.");
				}
				BindingFcns.ArrayGaussianFitter_SetX0(fitter,value);
			}
		}
		
		public unsafe double Sigma
		{ 
			get
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* fitter = this.fitter;	// Alias for fitter to prevent updates to fitter member during property read.
				if (fitter == null)
				{
					throw new ObjectDisposedException("ArrayGaussianFitter has already been disposed.");
				}
				return BindingFcns.ArrayGaussianFitter_GetSigma(fitter);
			}
			set
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* fitter = this.fitter;	// Alias for fitter to prevent updates to fitter member during property write.
				if (fitter == null)
				{
					throw new ObjectDisposedException("ArrayGaussianFitter has already been disposed.");
				}
				BindingFcns.ArrayGaussianFitter_SetSigma(fitter,value);
			}
		}
		
		public unsafe double Scale
		{ 
			get
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* fitter = this.fitter;	// Alias for fitter to prevent updates to fitter member during property read.
				if (fitter == null)
				{
					throw new ObjectDisposedException("ArrayGaussianFitter has already been disposed.");
				}
				return BindingFcns.ArrayGaussianFitter_GetScale(fitter);
			}
			set
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter* fitter = this.fitter;	// Alias for fitter to prevent updates to fitter member during property write.
				if (fitter == null)
				{
					throw new ObjectDisposedException("ArrayGaussianFitter has already been disposed.");
				}
				BindingFcns.ArrayGaussianFitter_SetScale(fitter,value);
			}
		}
		
		#endregion

		#region IDISPOSABLE IMPLEMENTATION

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			try
			{
				unsafe
				{
					this.fitter = null;
				}
				return;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion
	}
}
