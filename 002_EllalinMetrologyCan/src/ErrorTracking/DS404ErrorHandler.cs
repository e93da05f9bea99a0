using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// Axis error tracking class.
    /// </summary>
    public class DS404ErrorHandler : CanErrorHandler
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="node">The CAN node.</param>
        public DS404ErrorHandler(CanNode node)
            : base(node)
        {
        }

        #endregion
    }
}
