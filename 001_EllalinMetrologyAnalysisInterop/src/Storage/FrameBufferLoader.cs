/*
 * Exposes the header values of a loaded raw frame data file as read-only properties. Each getter
 * passes the held native loader pointer to its own Module1 function and returns the result
 * unchanged. The LoadFromFile overloads supply defaults for the optional matrices and the element
 * resolution, and all of them forward to a six-argument LoadFromFile. GetInternalObject hands the
 * same pointer to other wrappers, such as FrameBufferSaver.CopyHeader, so they work on this exact
 * native object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Storage {
/// <summary>
/// The Ellalin frame buffer components file "header" loader.  Use this to load the values out of the header into memory.
/// </summary>
public partial class FrameBufferLoader : IDisposable {
  /// <summary>
  /// Native loader that every getter and GetInternalObject use as is; it is passed on unchanged,
  /// with no null test in this file.
  /// </summary>
  private unsafe global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* loader;

  /// <summary>
  /// Gets the internal object, which is the unmanaged pointer to the C struct.
  /// </summary>
  public unsafe global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferLoader* GetInternalObject() {
    // Returns the raw pointer itself, not a copy, so FrameBufferSaver.CopyHeader reads the very
    // native object this wrapper holds.
    return loader;
  }
  /// <summary>
  /// Gets the mean wavelength, in meters.
  /// </summary>
  public unsafe double WavelengthMean {
    get {
      // Like every getter below, this forwards the native pointer to a single Module1 function and
      // returns its result with no conversion or caching. Each read therefore goes back to the
      // native object.
      return global::Module1.gmm(loader);
    }
  }
  /// <summary>
  /// Gets the wavelength encoding, in meters.
  /// </summary>
  public unsafe double WavelengthBand {
    get {
      return global::Module1.gmn(loader);
    }
  }
  /// <summary>
  /// Gets the interferometer scale factor.
  /// </summary>
  public unsafe double IntfScaleFactor {
    get {
      return global::Module1.gmo(loader);
    }
  }
  /// <summary>
  /// Gets the sign.
  /// </summary>
  public unsafe int Sign {
    get {
      return global::Module1.gmp(loader);
    }
  }
  /// <summary>
  /// Gets the scan length.
  /// </summary>
  public unsafe double ScanLength {
    get {
      return global::Module1.gmq(loader);
    }
  }
  /// <summary>
  /// Gets a value indicating whether this is a motor scan or not.
  /// </summary>
  public unsafe bool MotorScan {
    // Marshals the bool return as one byte (U1), which matches a one-byte native bool rather than
    // the four-byte Win32 BOOL default.
    [return: MarshalAs(UnmanagedType.U1)]
    get {
      return global::Module1.gmr(loader);
    }
  }
  /// <summary>
  /// Gets the Fringes per frame.
  /// </summary>
  public unsafe double FringesPerFrame {
    get {
      return global::Module1.gms(loader);
    }
  }
  /// <summary>
  /// Gets the Pifoc gain.
  /// </summary>
  public unsafe double PifocGain {
    get {
      return global::Module1.gmt(loader);
    }
  }
  /// <summary>
  /// Gets the ramp scan calibration.
  /// </summary>
  public unsafe double RampScanCal {
    get {
      return global::Module1.gmu(loader);
    }
  }
  /// <summary>
  /// Gets the system scan calibration.
  /// </summary>
  public unsafe double SysScanCal {
    get {
      return global::Module1.gmv(loader);
    }
  }
  /// <summary>
  /// Gets the slow ramp scaler.
  /// </summary>
  public unsafe double SlowRampScaler {
    get {
      return global::Module1.gmw(loader);
    }
  }
  /// <summary>
  /// Gets the light level percentage.
  /// </summary>
  public unsafe double LightLevelPct {
    get {
      return global::Module1.gmx(loader);
    }
  }
  /// <summary>
  /// Gets the camera width.
  /// </summary>
  public unsafe int CameraWidth {
    get {
      return global::Module1.gmy(loader);
    }
  }
  /// <summary>
  /// Gets the camera height.
  /// </summary>
  public unsafe int CameraHeight {
    get {
      return global::Module1.gmz(loader);
    }
  }
  /// <summary>
  /// Gets the camera pixel width, in meters.
  /// </summary>
  public unsafe double PixelWidth {
    get {
      return global::Module1.gna(loader);
    }
  }
  /// <summary>
  /// Gets the camera pixel height, in meters.
  /// </summary>
  public unsafe double PixelHeight {
    get {
      return global::Module1.gnb(loader);
    }
  }
  /// <summary>
  /// Gets the lateral resolution, in meters.
  /// </summary>
  public unsafe double LateralRes {
    get {
      return global::Module1.gnc(loader);
    }
  }
  /// <summary>
  /// Gets the objective magnification.
  /// </summary>
  public unsafe double ObjMag {
    get {
      return global::Module1.gnd(loader);
    }
  }
  /// <summary>
  /// Gets the scan increment.
  /// </summary>
  public unsafe double ScanIncrement {
    get {
      return global::Module1.gne(loader);
    }
  }

  /// <summary>
  /// Loads the header into the loader.
  /// </summary>
  /// <param name="fileName">The .DAT/.MX file to load.  Specify the .DAT file for .MX styles.</param>
  /// <param name="frameBuffer">The frames buffer to load the data into.</param>
  /// <param name="peakFrameMat">The optional peak frame matrix to use.  May be null if the file does not contain one.</param>
  /// <param name="contrastMat">The optional contrast matrix to use.  May be null if the file does not contain one.</param>
  /// <param name="minimumElementRes">The minimum element resolutions of the matrices (4, 5, 6, 8, 10).</param>
  /// <exception cref="System.FormatException">If the file is not of .DAT/.MX format or the file was truncated.</exception>
  ///
  /// <remarks>
  /// In C++/c#, it's expected that you correctly pair the Open/Close-type calls.
  /// </remarks>
  [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
  public void LoadFromFile(string fileName, FrameBuffer frameBuffer, IntMatrix2D peakFrameMat, IntMatrix2D contrastMat, ElementRes minimumElementRes) {
    // Forwards with null as the sixth argument, so this overload differs from the full one only in
    // leaving that last parameter unset. The LinkDemand above is checked against the immediate
    // caller at JIT link time under .NET Framework code access security and requires unmanaged
    // code permission.
    LoadFromFile(fileName, frameBuffer, peakFrameMat, contrastMat, minimumElementRes, null);
  }
  /// <summary>
  /// Loads the header into the loader without any optional output matrices.
  /// </summary>
  /// <param name="fileName">The .DAT/.MX file to load.  Specify the .DAT file for .MX styles.</param>
  /// <param name="frameBuffer">The frames buffer to load the data into.</param>
  /// <exception cref="System.FormatException">If the file is not of .DAT/.MX format or the file was truncated.</exception>
  ///
  /// <remarks>
  /// In C++/c#, it's expected that you correctly pair the Open/Close-type calls.
  /// </remarks>
  [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
  public void LoadFromFile(string fileName, FrameBuffer frameBuffer) {
    // Passes null for both matrices and ElementRes.Resolution8 as the minimum element resolution.
    // For example, LoadFromFile(path, fb) runs as LoadFromFile(path, fb, null, null,
    // ElementRes.Resolution8, null).
    LoadFromFile(fileName, frameBuffer, null, null, ElementRes.Resolution8, null);
  }
  /// <summary>
  /// Loads the header into the loader.
  /// </summary>
  /// <param name="fileName">The .DAT/.MX file to load.  Specify the .DAT file for .MX styles.</param>
  /// <param name="frameBuffer">The frames buffer to load the data into.</param>
  /// <param name="peakFrameMat">The optional peak frame matrix to use.  May be null if the file does not contain one.</param>
  /// <param name="contrastMat">The optional contrast matrix to use.  May be null if the file does not contain one.</param>
  /// <exception cref="System.FormatException">If the file is not of .DAT/.MX format or the file was truncated.</exception>
  ///
  /// <remarks>
  /// In C++/c#, it's expected that you correctly pair the Open/Close-type calls.
  /// </remarks>
  [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
  public void LoadFromFile(string fileName, FrameBuffer frameBuffer, IntMatrix2D peakFrameMat, IntMatrix2D contrastMat) {
    // Keeps the caller's matrices but fixes the minimum resolution at Resolution8 and the sixth
    // argument at null, the same defaults the two-argument overload uses.
    LoadFromFile(fileName, frameBuffer, peakFrameMat, contrastMat, ElementRes.Resolution8, null);
  }

  ///
  /// Closes the object, without input.
  ///
  public void Dispose() {
    // Runs the disposing path of Dispose(bool) and then removes this object from the finalization
    // queue, so the finalizer path won't run afterward.
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}
}
