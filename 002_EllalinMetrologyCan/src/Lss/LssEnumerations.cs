using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Lss
{
    /// <summary>
    /// Describes the modes of the LSS slave.
    /// </summary>
    public enum LssMode
    {
        /// <summary>
        /// Node is in normal operation mode.
        /// </summary>
        Operational = 0,

        /// <summary>
        /// Node is in configuration mode.
        /// </summary>
        Configuration
    }

    /// <summary>
    /// Identities the health of a store configuration command request.
    /// </summary>
    public enum StoreConfigurationErrorCode
    {
        /// <summary>
        /// The operation was completed successfully.
        /// </summary>
        Successful = 0,

        /// <summary>
        /// The node does not support storage of configuration state.
        /// </summary>
        NotSupported = 1,

        /// <summary>
        /// The node encountered a error with the underlying storage interface.
        /// </summary>
        StoreMediaAccess = 2,

        /// <summary>
        /// An vendor specific error.
        /// </summary>
        ImplementationSpecific = 255
    }

    /// <summary>
    /// Enumerates the command codes relates to LSS protocol.
    /// </summary>
    /// <remarks>
    /// This enumeration is documented in CIA Draft Standard Proposal 305.
    /// </remarks>
    public enum LssCommandSpecifier
    {
        None = 0x00,

        // disable configuration
        SwitchModeGlobal = 0x04,

        SwitchModeSelectiveVendorId = 0x40,
        SwitchModeSelectiveProductCode = 0x41,
        SwitchModeSelectiveRevisionNumber = 0x42,
        SwitchModeSelectiveSerialNumber = 0x43,
        SwitchModeSelectiveResponse = 0x44,

        // enable configuration
        ConfigureNodeId = 0x11,

        ConfigureBitTimings = 0x13,
        ActivateBitTimings = 0x15,
        StoreConfiguration = 0x17,

        InquireVendorId = 0x5a,
        InquireProductCode = 0x5b,
        InquireRevisionNumber = 0x5c,
        InquireSerialNumber = 0x5d,
        InquireNodeId = 0x5e
    }
}
