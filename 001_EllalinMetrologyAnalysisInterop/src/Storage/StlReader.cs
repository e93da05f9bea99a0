/*
 * Holds a native STL mesh reader pointer and follows the dispose pattern: Dispose runs the
 * disposing path, then suppresses finalization.
 */
using System;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Storage {
  /// <summary>
  /// A reader for STL files, which are polygonal mesh files.
  /// </summary>
  public partial class StlReader : IDisposable {
    private unsafe global::Ellalin.Metrology.Analysis.Core.Storage.StlReader * reader;

    /// <summary>
    /// Closes the object, without input.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
