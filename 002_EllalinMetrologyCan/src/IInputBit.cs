#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can
{
    /// <summary>
    /// Encapsulates a single Input Bit available on some CAN Devices.
    /// </summary>
    public interface IInputBit
    {
        #region Public Properties

        /// <summary>
        /// Gets the value of the bit.
        /// </summary>
        bool Value { get; }

        /// <summary>
        /// Gets or sets the expected value of the bit.
        /// </summary>
        bool ExpectedValue { get; set; }

        #endregion

        #region Events

        event EventHandler<BitChangedEventArgs> Changed;

        #endregion
    }
}
