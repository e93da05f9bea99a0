using System;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Argument class for the <see cref="DS301Protocol.ManufacturerStatusRegisterChanged"/> <see cref="EventArgs"/>.
    /// </summary>
    public class ManufacturerStatusRegisterChangedEventArgs : EventArgs
    {
        #region Fields

        private UInt32 statusRegister;

        #endregion

        #region Default Constructor

        public ManufacturerStatusRegisterChangedEventArgs()
        {
        }

        #endregion 

        #region Public Constructors

        /// <summary>
        /// Initializes a ManufacturerStatusRegisterChangedEventArgs instance with
        /// the specified manufacturer status register value.
        /// </summary>
        /// <param name="statusRegister">An UInt32 value.</param>
        [CLSCompliant(false)]
        public ManufacturerStatusRegisterChangedEventArgs(UInt32 statusRegister)
        {
            this.statusRegister = statusRegister;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets manufacturer status register value.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 StatusRegister
        {
            get
            {
                return statusRegister;
            }
        }

        #endregion
    }
}
