namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// Defines methods for processing errors with the extended <see cref="DS402"/> Error
    /// Status Register.
    /// </summary>
    public interface IDS402ErrorHandler : ICanNodeErrorHandler, ICanErrorHandler
    {
        /// <summary>
        /// Gets or sets a value indicating whether to replace any control exception
        /// with "dectected error on the drive".
        /// </summary>
        /// <remarks>
        /// A node that reports a fault error during a disable or power down sequence
        /// will throw a SyncErrorFaultException.  Setting this property to true will
        /// notify the implementation that a reset is failing because the device may
        /// not have shutdown cleanly.  The true error reported by the device would be more
        /// fault oriented.
        /// </remarks>
        bool InferEStop { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the device has reported a fatal
        /// error.
        /// </summary>
        /// <remarks>
        /// Once the business logic has calls the ResetHandler and verified that
        /// the state of the device is ok, it clears this state.
        /// </remarks>
        bool HasSynchronousErrors { get; }

        /// <summary>
        /// Gets or sets the method to call after confirming a "True" fault.
        /// </summary>
        /// <remarks>
        /// if this property is set and the SyncErrorFaultException exception is encountered, the
        /// delegate is called after removing and adding all pending errors into exceptions.
        /// </remarks>
        DS402ResetHandler ResetHandler { get; set; }

        /// <summary>
        /// Gets the collection of active critical Errors, as reported
        /// by the error status register.
        /// </summary>
        System.Collections.ObjectModel.Collection<Ellalin.Metrology.ErrorHandling.Error> ActiveCriticalErrors { get; }

        /// <summary>
        /// Adds a drive disabled error over the node's error tracker.
        /// </summary>
        void AddDriveDisabledError();

        /// <summary>
        /// Removes an existing drive disabled error from the node's error tracker.
        /// </summary>
        /// <param name="recoveryOption">Error sometimes leave the device in a disabled
        /// state, if this is true set the error if to reset.</param>
        void RemoveDriveDisabledError(Ellalin.Metrology.ErrorHandling.RecoveryOption recoveryOption);

        /// <summary>
        /// Gets or sets a value indicating whether the Home Search sequence is active
        /// </summary>
        bool HomeSearchActive { get; set; }
    }

    public delegate bool DS402ResetHandler();
}
