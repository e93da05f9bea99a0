/*
 * Wraps a native core non-linear fitter on top of ArrayFitBase and keeps a second, typed view of
 * the same native object the base holds as baseFitter. The constructor passes the pointer to the
 * base, then copies baseFitter back as the non-linear type. FitCount and AutoFit forward through
 * BindingFcns on that copy. Each accessor first copies the field to a local and throws
 * ObjectDisposedException when it is null. Dispose clears the typed pointer before the base
 * disposes.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

// Disable XML comment warnings
#pragma warning disable 1591

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public class ArrayNonLinearFitter : ArrayFitBase
    {
	    #region INTERNAL DATA

		protected unsafe Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter* nonLinearFitter;

		#endregion
		
		#region CONSTRUCTORS AND INITIALIZATION

		public unsafe ArrayNonLinearFitter(Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter* fitter) : base((Ellalin.Metrology.Analysis.Core.ArrayFitBase*)fitter)
		{
			bool success = false;
			try
			{
				// Cast from baseFitter rather than from the argument, so both fields point at
				// whatever the base constructor stored.
				nonLinearFitter = (Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter*)baseFitter;
				success = true;
			}
			finally
			{
				// If anything before this throws, success stays false and the base is disposed
				// here. A caller never receives a half-built object and so could not dispose it.
				if (!success)
					base.Dispose(true);
			}
		}
		
		#endregion

		#region PUBLIC PROPERTIES

		public unsafe double FitCount
		{ 
			get
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter* nonLinearFitter = this.nonLinearFitter;	// Alias for fitter to prevent updates to fitter member during property read.
				if (nonLinearFitter == null)
				{
					throw new ObjectDisposedException("ArrayNonLinearFitter has already been disposed.");
				}
				return BindingFcns.ArrayNonLinearFitter_GetFitCount(nonLinearFitter); 
			}
		}
		
		public unsafe bool AutoFit
		{
			// U1 marshals the bool as a single byte, matching the attribute on the setter.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter* nonLinearFitter = this.nonLinearFitter;	// Alias for fitter to prevent updates to fitter member during property read.
				if (nonLinearFitter == null)
				{
					throw new ObjectDisposedException("ArrayNonLinearFitter has already been disposed.");
				}
				return BindingFcns.ArrayNonLinearFitter_GetAutoFit(nonLinearFitter);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter* nonLinearFitter = this.nonLinearFitter;	// Alias for fitter to prevent updates to fitter member during property write.
				if (nonLinearFitter == null)
				{
					throw new ObjectDisposedException("ArrayNonLinearFitter has already been disposed.");
				}
				BindingFcns.ArrayNonLinearFitter_SetAutoFit(nonLinearFitter,value);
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
					nonLinearFitter = null;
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
