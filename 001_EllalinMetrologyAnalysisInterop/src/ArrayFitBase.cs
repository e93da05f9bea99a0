/*
 * Wraps a native fitter pointer and forwards each setting and result to a NativeMethods call on
 * that pointer. The fit, remove, add and generate calls pass the native pointer taken from the
 * supplied array. Each then reads the fitter's exception slot and throws the translated exception
 * when that slot reports failure. The X and Z UnitManager wrappers are built from the fitter in
 * the constructor, and again after every successful FitArray or FitRemoveArray. Explicit disposal
 * goes to DisposableDispose and the other path to DisposableDestructor.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


namespace Ellalin.Metrology.Analysis.Interop
{
  public partial class ArrayFitBase : IDisposable
  {
    #region Member Variables
    /// <summary>
    /// The native fitter that every property and method here operates on; GetInternalBaseFit treats
    /// a null value as the disposed state.
    /// </summary>
    protected unsafe Ellalin.Metrology.Analysis.Core.ArrayFitBase* baseFitter;

    /// <summary>
    /// These wrappers are replaced after each successful FitArray or FitRemoveArray, so a reference
    /// obtained before such a call points to a disposed object afterwards.
    /// </summary>
    protected UnitManager xUnitMan;
    protected UnitManager zUnitMan;
    #endregion Member Variables

    #region Constructors/Destructors/Initializers
    /// <summary>
    /// The pointer is stored as given and not null-checked here; it is passed straight to the two
    /// unit-manager getters.
    /// </summary>
    public unsafe ArrayFitBase(Ellalin.Metrology.Analysis.Core.ArrayFitBase* @base)
    {
      this.baseFitter = @base;
      xUnitMan = new UnitManager(NativeMethods.ArrayFitBase_X_unitManager_get(@base));
      zUnitMan = new UnitManager(NativeMethods.ArrayFitBase_Z_Unit_Manager_get(baseFitter));
    }


    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // True comes from the public Dispose and selects DisposableDispose; false selects
      // DisposableDestructor.
      if (disposing)
      {
        DisposableDispose();
      }
      else
      {
        DisposableDestructor();
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      // Called after the explicit cleanup, so the garbage collector won't also run finalization
      // for this object.
      GC.SuppressFinalize(this);
    } 
    #endregion Constructors/Destructors

    #region Accessors
    /// <summary>
    /// Returns whichever wrapper is current; read it again after a fit rather than caching it.
    /// </summary>
    public Ellalin.Metrology.Analysis.Interop.UnitManager XUnitMngr
    {
      get { return xUnitMan; }
    }

    public Ellalin.Metrology.Analysis.Interop.UnitManager ZUnitMngr
    {
      get { return zUnitMan; }
    }

    /// <summary>
    /// Read from the native object on every access with nothing cached, so the value reflects the
    /// fitter's state at the time of the call.
    /// </summary>
    public unsafe int ClipCount
    {
      get
      {
        return NativeMethods.ArrayFitBase_clipCount_get(baseFitter);
      }
    }

    public unsafe double Rms
    {
      get
      {
        return NativeMethods.ArrayFitBase_Rms_get(baseFitter);
      }
    }

    public unsafe bool MaskData
    {
      // The U1 attributes marshal the bool as a single byte in both directions.
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return NativeMethods.ArrayFitBase_maskData_get(baseFitter);
      }

      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        NativeMethods.ArrayFitBase_maskData_set(baseFitter, value);
      }
    }

    /// <summary>
    /// No range check happens on the managed side; zero or negative values are passed through
    /// unchanged.
    /// </summary>
    public unsafe double ClipSigma
    {
      get
      {
        return NativeMethods.ArrayFitBase_clipSigma_get(baseFitter);
      }
      set
      {
        NativeMethods.ArrayFitBase_clipSigma_set(baseFitter, value);
      }
    }

    public unsafe bool UseSigmaClip
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return (NativeMethods.ArrayFitBase_useSigmaClip_get(baseFitter));
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        NativeMethods.ArrayFitBase_useSigmaClip_set(baseFitter, value);
      }
    }

    public unsafe bool ClipLow
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return (NativeMethods.ArrayFitBase_clipLow_get(baseFitter));
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        NativeMethods.ArrayFitBase_clipLow_set(baseFitter, value);
      }
    }

    public unsafe bool ClipHigh
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return (NativeMethods.ArrayFitBase_clipHigh_get(baseFitter));
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        NativeMethods.ArrayFitBase_clipHigh_set(baseFitter, value);
      }
    }

    /// <summary>
    /// Forwarded unchanged like the other flags; SampleSize below is a separate native setting read
    /// and written independently of this one.
    /// </summary>
    public unsafe bool UseSubSampling
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return (NativeMethods.ArrayFitBase_useSubsampling_get(baseFitter));
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        NativeMethods.ArrayFitBase_useSubsampling_set(baseFitter, value);
      }
    }

    public unsafe int SampleSize
    {
      get
      {
        return NativeMethods.ArrayFitBase_sampleSize_get(baseFitter);
      }
      set
      {
        NativeMethods.ArrayFitBase_sampleSize_set(baseFitter, value);
      }
    }

    /// <summary>
    /// Passed through without validation, so zero or negative counts reach the native fitter as
    /// given.
    /// </summary>
    public unsafe int MaxNumIterations
    {
      get
      {
        return NativeMethods.ArrayFitBase_maxNumIterations_get(baseFitter);
      }
      set
      {
        NativeMethods.ArrayFitBase_maxNumIterations_set(baseFitter, value);
      }
    }

    /// <summary>
    /// Errors come back through the fitter's exception slot rather than a return value. The slot is
    /// fetched twice: once to test it, once to build the exception. Start and length are not
    /// checked here.
    /// </summary>
    public unsafe void SetFitRange(int start, int length)
    {
      NativeMethods.ArrayFitBase_setFitRange(baseFitter, start, length);
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }

    }

    /// <summary>
    /// Sequence: fit, check the exception slot, then rebuild both unit managers. If the check
    /// throws, the old wrappers stay in place and are not disposed.
    /// </summary>
    public unsafe void FitArray(Point3DArray array)
    {
      NativeMethods.ArrayFitBase_fitArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
      // The old wrappers are disposed before their fields are overwritten, so callers still
      // holding them now hold disposed objects.
      if (xUnitMan != null)
      {
        xUnitMan.Dispose();
      }
      if (zUnitMan != null)
      {
        zUnitMan.Dispose();
      }
      xUnitMan = new UnitManager(NativeMethods.ArrayFitBase_X_unitManager_get(baseFitter));
      zUnitMan = new UnitManager(NativeMethods.ArrayFitBase_Z_Unit_Manager_get(baseFitter));
    }

    /// <summary>
    /// Same sequence as the Point3DArray overload, applied to a DoubleArray.
    /// </summary>
    public unsafe void FitArray(DoubleArray array)
    {
      NativeMethods.ArrayFitBase_fitArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
      if (xUnitMan != null)
      {
        xUnitMan.Dispose();
      }
      if (zUnitMan != null)
      {
        zUnitMan.Dispose();
      }
      xUnitMan = new UnitManager(NativeMethods.ArrayFitBase_X_unitManager_get(this.baseFitter));
      zUnitMan = new UnitManager(NativeMethods.ArrayFitBase_Z_Unit_Manager_get(baseFitter));
    }

    /// <summary>
    /// Uses the same error check and unit-manager rebuild as FitArray, but calls the native
    /// fit-and-remove routine on the array.
    /// </summary>
    public unsafe void FitRemoveArray(Point3DArray array)
    {
      NativeMethods.ArrayFitBase_fitRemoveArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
      if (xUnitMan != null)
      {
        xUnitMan.Dispose();
      }
      if (zUnitMan != null)
      {
        zUnitMan.Dispose();
      }
      xUnitMan = new UnitManager(NativeMethods.ArrayFitBase_X_unitManager_get(this.baseFitter));
      zUnitMan = new UnitManager(NativeMethods.ArrayFitBase_Z_Unit_Manager_get(baseFitter));
    }

    public unsafe void FitRemoveArray(DoubleArray array)
    {
      NativeMethods.ArrayFitBase_fitRemoveArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
      if (xUnitMan != null)
      {
        xUnitMan.Dispose();
      }
      if (zUnitMan != null)
      {
        zUnitMan.Dispose();
      }
      xUnitMan = new UnitManager(NativeMethods.ArrayFitBase_X_unitManager_get(this.baseFitter));
      zUnitMan = new UnitManager(NativeMethods.ArrayFitBase_Z_Unit_Manager_get(baseFitter));
    }

    /// <summary>
    /// Unlike the fit methods, this only checks the exception slot; the unit-manager wrappers are
    /// left untouched.
    /// </summary>
    public unsafe void RemoveArray(Point3DArray array)
    {
      NativeMethods.ArrayFitBase_removeArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
    }

    public unsafe void RemoveArray(DoubleArray array)
    {
      NativeMethods.ArrayFitBase_removeArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
    }

    /// <summary>
    /// Same pattern as RemoveArray: a single native call, followed by the exception-slot check,
    /// with no unit-manager rebuild.
    /// </summary>
    public unsafe void AddArray(Point3DArray array)
    {
      NativeMethods.ArrayFitBase_addArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
    }

    public unsafe void AddArray(DoubleArray array)
    {
      NativeMethods.ArrayFitBase_addArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
    }

    /// <summary>
    /// Fills the given array through the native generate call; only the error check follows.
    /// </summary>
    public unsafe void GenerateArray(Point3DArray array)
    {
      NativeMethods.ArrayFitBase_generateArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
    }

    public unsafe void GenerateArray(DoubleArray array)
    {
      NativeMethods.ArrayFitBase_generateArray(baseFitter, array.GetInternal());
      if (NativeMethods.AnalysisException_NotSuccess(NativeMethods.ArrayFitBase_exception_get(baseFitter)))
      {
        throw NativeMethods.GetException(NativeMethods.ArrayFitBase_exception_get(baseFitter));
      }
    }

    /// <summary>
    /// Copies the field into a local so the null test and the returned value use the same pointer.
    /// A null pointer raises ObjectDisposedException instead of being handed out.
    /// </summary>
    public unsafe Ellalin.Metrology.Analysis.Core.ArrayFitBase* GetInternalBaseFit()
    {
      Ellalin.Metrology.Analysis.Core.ArrayFitBase* tmp = baseFitter;

      if (tmp == null)
      {
        throw new ObjectDisposedException("ArrayFitBase has already been disposed.");
      }

      return tmp;
    }
    #endregion Accessors

  }
}
