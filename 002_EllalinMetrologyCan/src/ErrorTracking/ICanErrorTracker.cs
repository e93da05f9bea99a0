using System;
using System.Linq;
using System.Collections.ObjectModel;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// Provides a container for *all* known/active can errors.
    /// </summary>
    /// <remarks>
    /// When a Can device reports a data processing error, it often sticks around after the
    /// data stream has been stopped and must be explicitly cleared.  This revolves around
    /// keeping the errors inside of a collection that is a thread safe way.  This interface
    /// provides the protocol for accessing and managing those errors.
    /// </remarks>
    public interface ICanErrorTracker
    {
        /// <summary>
        /// Gets a value indicating if there are any errors that have been detected.
        /// </summary>
        bool AreErrorsDetected { get; }

        /// <summary>
        /// Gets a value indicating if there are pending synchronous errors.
        /// </summary>
        bool AreCriticalOrFatalErrorsPending { get; }

        /// <summary>
        /// Gets the collection of all active known errors.
        /// </summary>
        /// <remarks>
        /// The exact type of the errors contained in this collection
        /// is dependent upon the underlying implementation but must
        /// derive from Error.
        /// </remarks>
        ReadOnlyCollection<ICanError> Errors { get; }

        /// <summary>
        /// An event that is raised when errors are added to the collection.
        /// </summary>
        event EventHandler<CanErrorEventArgs> ErrorAdded;

        /// <summary>
        /// An event that is raised when an error is removed to the collection.
        /// </summary>
        event EventHandler<CanErrorEventArgs> ErrorRemoved;

        /// <summary>
        /// An event that is raised when errors are detected.
        /// </summary>
        /// <remarks>
        /// This event is raised when all errors are acknowledged in the
        /// collection.
        /// </remarks>
        event EventHandler ErrorsDetected;

        /// <summary>
        /// An event that is raised when error status is cleared.
        /// </summary>
        event EventHandler ErrorsCleared;
    }
}
