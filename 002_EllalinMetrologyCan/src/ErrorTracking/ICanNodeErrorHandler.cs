using System.Linq;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// Defines methods that can be used by a component on a Can device to
    /// handling and tracking error status as defined by vendor specific extensions
    /// from within the DS301 specification.
    /// </summary>
    /// <remarks>
    /// Extended error handling may include 2 distinct sections of commands: <see cref="UpdateErrorStatus"/>
    /// and those from <see cref="DS402"/>.
    /// </remarks>
    public interface ICanNodeErrorHandler : ICanErrorHandler
    {
        /// <summary>
        /// Gets a value representing the low level hardware interface.
        /// </summary>
        Ellalin.Metrology.Can.DS301.CanNode Node { get; }

        /// <summary>
        /// Gets the active errors.
        /// </summary>
        ICanErrorTracker ActiveErrors { get; }

        /// <summary>
        /// Reads the error status of this node.
        /// </summary>
        /// <remarks>
        /// The output is resolved to matching <see cref="CanErrorCode"/>s and appended to
        /// the node's <see cref="ActiveErrors"/>. Some errors may need to be maintain over
        /// fault and reset operation to they should be removed only by using the
        /// <see cref="DS402Command.ClearFault"/> command.
        /// </remarks>
        void UpdateErrorStatus();
    }
}
