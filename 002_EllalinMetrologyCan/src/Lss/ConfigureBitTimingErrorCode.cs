using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;

namespace Ellalin.Metrology.Can.Lss
{
    /// <summary>
    /// Defines the error codes that are used to describe an incomplete configure bit timing command.
    /// </summary>
    public enum ConfigureBitTimingErrorCode
    {
        /// <summary>
        /// The operation was successful.
        /// </summary>
        Successful = 0,

        /// <summary>
        /// The specified bit timing is not supported by the slave.
        /// </summary>
        BitTimingNotSupported = 1,

        /// <summary>
        /// An vendor specific error.
        /// </summary>
        ImplementationSpecific = 255
    }
}
