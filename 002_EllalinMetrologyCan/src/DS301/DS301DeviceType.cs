#region Using Directives

using Ellalin.Metrology.Can.EllalinCan.Bridge;

#endregion

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// The CAN device types supported by the library.
    /// </summary>
    public enum DS301DeviceType
    {
        /// <summary>
        /// No specific device type.
        /// </summary>
        NotSpecified,

        /// <summary>
        /// Mock CAN device.  This is a development device,
        /// useful for testing your GUI presentation layer.
        /// </summary>
        Mock,

        /// <summary>
        /// Ellalin CAN device (this implements the Ellalin CAN driver)
        /// </summary>
        EllalinCan,

        /// <summary>
        /// This configures a machine to communicate via CAN to another simulator instance on the same
        /// machine (in the same process).
        /// </summary>
        Virtual
    }
}
