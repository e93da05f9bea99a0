using System;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can {
  /// <summary>
  /// Represents an asynchronous operation.
  /// </summary>
  /// <seealso cref="IAsyncResult"/>
  /// <NameSpace>Ellalin.Metrology.Motion</NameSpace>
  /// <Project>Ellalin.Metrology.Motion</Project>
  /// <ClassRevId>$Id$</ClassRevId>
  public class ComotionStageAsyncResult : StageAsyncResult {
    #region Fields
    private readonly bool blendedBefore;
    private readonly double destination;
    private bool controllerAcknowledged;
    private bool moveTimeout;
    private bool blendedAfter;
    #endregion Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ComotionStageAsyncResult"/> class.
    /// </summary>
    /// <param name="callback">The callback.</param>
    /// <param name="state">The state.</param>
    /// <param name="destination">The destination.</param>
    public ComotionStageAsyncResult(AsyncCallback callback, object state, double destination)
      : base(callback, state) {
      this.destination = destination;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ComotionStageAsyncResult"/> class.
    /// </summary>
    /// <param name="callback">The callback.</param>
    /// <param name="state">The state.</param>
    /// <param name="destination">The destination.</param>
    /// <param name="blended">if set to <c>true</c> [blended].</param>
    public ComotionStageAsyncResult(AsyncCallback callback, object state, double destination, bool blended)
      : this(callback, state, destination) {
      blendedBefore = blended;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets a value indicating whether [blended after].
    /// </summary>
    /// <value><c>true</c> if [blended after]; otherwise, <c>false</c>.</value>
    public bool BlendedAfter { get { return blendedAfter; } }

    /// <summary>
    /// Gets a value indicating whether [blended before].
    /// </summary>
    /// <value><c>true</c> if [blended before]; otherwise, <c>false</c>.</value>
    public bool BlendedBefore { get { return blendedBefore; } }

    /// <summary>
    /// Gets the destination.
    /// </summary>
    /// <value>The destination.</value>
    public double Destination { get { return destination; } }

    #endregion Properties

    #region Internal Properties

    internal bool ControllerAcknowledged { get { return controllerAcknowledged; } set { controllerAcknowledged = value; } }

    internal bool MoveTimeout { get { return moveTimeout; } set { moveTimeout = value; } }

    #endregion Internal Properties

    #region Internal Methods

    internal void SetBlendedAfter() {
      blendedAfter = true;
    }
    
    #endregion Internal Methods
  }
}
