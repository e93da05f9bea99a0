using System;

namespace Ellalin.Metrology.Can.DS301
{
  /// <summary>
  /// Event arguments for the PDO received event.
  /// </summary>
  public class PdoReceivedEventArgs : EventArgs
  {
    private Pdo pdo;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdoReceivedEventArgs"/> class.
    /// </summary>
    /// <param name="pdo">Received PDO.</param>
    public PdoReceivedEventArgs(Pdo pdo)
    {
      this.pdo = pdo;
    }

    /// <summary>
    /// Received PDO.
    /// </summary>
    public Pdo Pdo
    {
      get
      {
        return pdo;
      }
    }
  }
}
