/*
 * Owns a native saver object created in the constructor and exposes its header fields as
 * read/write properties. Each getter and setter passes the pointer to a distinct Module1 function.
 * CopyHeader takes all values at once from a FrameBufferLoader's native object and turns a state
 * flagged on the saver into a thrown exception. Dispose, on either the explicit or the finalizer
 * path, runs Module1.gos, frees the native object and clears the field, so later disposal calls do
 * nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Storage {
  /// <summary>
  /// Creates a "header" of a "frame buffer component file".  The components files include 
  /// raw data (.DAT/.MX), surface (.MS), and phase (.MP) files.
  /// </summary>
  public class FrameBufferSaver : IDisposable {
    /// <summary>
    /// Null when the allocation returned null and after disposal; the release paths test it before
    /// freeing.
    /// </summary>
    private unsafe global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver * saver;

    /// <summary>
    /// Creates a new frame buffer saver.
    /// </summary>
    public unsafe FrameBufferSaver() {
      // Allocates a 144-byte raw block through Module1.@new and treats it as the native saver
      // before it has been set up.
      var ownerp = (global::Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver*)global::Module1.@new(144UL);
      var okp = false;
      try {
        if (ownerp != null) {
          // Module1.gng runs on the raw block, and its return value becomes the stored pointer;
          // okp is set only after gng returns.
          saver = global::Module1.gng(ownerp);
          okp = true;
        } else { 
          // A null allocation raises no error here: the object is left with a null saver, and okp
          // is set so nothing is freed.
          saver = null;
          okp = true;
        }
      } finally {
        // okp stays false only when gng throws, so the raw block is freed before the exception
        // leaves the constructor. On success the block belongs to saver and is not deleted here.
        if (!okp) { global::Module1.delete(ownerp); }
      }

    }

    private unsafe void disposeSaver() {
      var temp = saver;
      if (temp != null) {
        global::Module1.gos(temp);
        global::Module1.delete(temp);
        saver = null;
      }
    }

    private unsafe void finalizeSaver() {
      // Copying to a local, releasing, then nulling the field means a second call sees null and
      // does nothing, so this path never frees the native object twice.
      var temp = saver;
      if (temp != null) {
        global::Module1.gos(temp);
        global::Module1.delete(temp);
        saver = null;
      }
    }

    /// <summary>
    /// Gets or sets the mean wavelength, in meters.
    /// </summary>
    public unsafe double WavelengthMean {
      get {
        // Each property reads and writes through different Module1 functions on the same pointer;
        // here reads go through gnw and writes through gni.
        return global::Module1.gnw(saver);
      }
      set {
        global::Module1.gni(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the wavelength encoding.
    /// </summary>
    public unsafe double WavelengthBand {
      get {
        return global::Module1.gnx(saver);
      }
      set {
        global::Module1.gnj(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the sign.
    /// </summary>
    public unsafe int Sign {
      get {
        return global::Module1.gny(saver);
      }
      set {
        global::Module1.gnk(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the camera width.
    /// </summary>
    public unsafe int CameraWidth {
      get {
        return global::Module1.gnz(saver);
      }
      set {
        global::Module1.gnl(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the camera height.
    /// </summary>
    public unsafe int CameraHeight {
      get {
        return global::Module1.goa(saver);
      }
      set {
        global::Module1.gnm(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the camera pixel width, in meters.
    /// </summary>
    public unsafe double PixelWidth {
      get {
        return global::Module1.gob(saver);
      }
      set {
        global::Module1.gnn(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the camera pixel height, in meters.
    /// </summary>
    public unsafe double PixelHeight {
      get {
        return global::Module1.goc(saver);
      }
      set {
        global::Module1.gno(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the lateral resolution.
    /// </summary>
    public unsafe double LateralResolution {
      get {
        return global::Module1.god(saver);
      }
      set {
        global::Module1.gnp(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the ramp scan calibration.
    /// </summary>
    public unsafe double RampScanCalibration {
      get {
        return global::Module1.goe(saver);
      }
      set {
        global::Module1.gnq(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the slow ramp scalar.
    /// </summary>
    public unsafe double SlowRampScalar {
      get {
        return global::Module1.gof(saver);
      }
      set {
        global::Module1.gnr(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the Pifoc gain.
    /// </summary>
    public unsafe double PifocGain {
      get {
        return global::Module1.gog(saver);
      }
      set {
        global::Module1.gns(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the interferometer scale factor.
    /// </summary>
    public unsafe double IntfScaleFactor {
      get {
        return global::Module1.goh(saver);
      }
      set {
        global::Module1.gnt(saver, value);
      }
    }
    /// <summary>
    /// Gets or sets the Fringes per frame.
    /// </summary>
    public unsafe double FringesPerFrame {
      get {
        return global::Module1.goi(saver);
      }
      set {
        global::Module1.gnu(saver, value);
      }
    }

    /// <summary>
    /// Clones the loader's values. Use this if you've loaded the information from a .DAT file 
    /// and wish to then write your own buffer data as an Mx compatible file .
    /// </summary>
    public unsafe void CopyHeader(FrameBufferLoader loader) {
      // loader.GetInternalObject() throws NullReferenceException for a null loader before any
      // native call is made; otherwise both native pointers go to gnv.
      global::Module1.gnv(saver, loader.GetInternalObject());
      // After the copy, gnh is taken from the saver and tested with dod. When dod returns true,
      // the exception that dlh builds from that same gnh value is thrown to the caller.
      if (global::Module1.dod(global::Module1.gnh(saver))) { throw global::Module1.dlh(global::Module1.gnh(saver)); }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      // Both branches do the same release. The disposing path does it inline, while the finalizer
      // path calls finalizeSaver, and neither branch touches other managed objects.
      if (disposing) {
        var temp = saver;
        if (temp != null) { 
          global::Module1.gos(temp);
          global::Module1.delete(temp);
          saver = null;
        }
      } else {
        finalizeSaver();
      }
    }

    /// <summary>
    /// Closes the object, without input.
    /// </summary>
    public void Dispose() {
      // SuppressFinalize after the release keeps the finalizer path from running again on an
      // object whose pointer is already cleared.
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
