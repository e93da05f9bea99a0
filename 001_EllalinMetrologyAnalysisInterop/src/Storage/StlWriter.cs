/*
 * Holds a native STL writer pointer for writing polygons as an STL mesh. Dispose runs the
 * disposing path of Dispose(bool), then suppresses finalization so the finalizer path won't also
 * run.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Storage {
  /// <summary>
  /// Writes out polygons in STL format.
  /// </summary>
  ///
  /// <remarks>
  /// In C++/c#, it's expected that you correctly pair the Open/Close-type calls.
  /// </remarks>
  public partial class StlWriter : IDisposable {

    private unsafe global::Ellalin.Metrology.Analysis.Core.Storage.StlWriter * writer;

    /// <summary>
    /// Closes the object, without input.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
