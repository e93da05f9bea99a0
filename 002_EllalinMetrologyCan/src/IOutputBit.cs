#region Using Directives

#endregion

namespace Ellalin.Metrology.Can
{
    /// <summary>
    /// Encapsulates a single Output Bit available on some CAN Devices.
    /// </summary>
    public interface IOutputBit : IInputBit
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the value of the bit.
        /// </summary>
        new bool Value { get; set; }

        #endregion
    }
}
