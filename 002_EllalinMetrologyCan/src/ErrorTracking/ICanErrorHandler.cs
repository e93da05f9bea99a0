using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// Defines members that can be used to handle asynchronous emergency messages.
    /// </summary>
    public interface ICanErrorHandler
    {
        /// <summary>
        /// Generic implementation that responds to incoming emergency messages and prepares better usable errors that are placed in and about the exception that
        /// should be throw on a notification thread.
        /// </summary>
        void HandleEmergencyMessage(CanEmergencyMsg message);
    }
}
