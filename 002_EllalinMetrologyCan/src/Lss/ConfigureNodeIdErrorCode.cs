using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network.Virtual;

namespace Ellalin.Metrology.Can.Lss
{
    /// <summary>
    /// Describes error states that can occur while configuring a node's ID via a CANOpen LSS.
    /// </summary>
    public enum ConfigureNodeIdErrorCode
    {
        /// <summary>
        /// There were no errors processing the command.
        /// </summary>
        Successful = 0,

        /// <summary>
        /// The node ID was out outside it's acceptable range.
        /// </summary>
        NodeIdOutOfRange = 1,

        /// <summary>
        /// An vendor specific error.
        /// </summary>
        ImplementationSpecific = 255
    }
}
