using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Argument class for the <see cref="DS402.Drive.StatuswordChanged"/> <see cref="EventArgs"/>.
    /// </summary>
    public class StatuswordChangedEventArgs : System.EventArgs
    {
        #region Private Fields

        private UInt16 statusWord;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a StatuswordChangedEventArgs instance with
        /// the specified statusword value.
        /// </summary>
        /// <param name="statusWord">An UInt16 value.</param>
        [CLSCompliant(false)]
        public StatuswordChangedEventArgs(UInt16 statusWord)
        {
            this.statusWord = statusWord;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the statusword value.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 Statusword
        {
            get
            {
                return this.statusWord;
            }
            set
            {
                this.statusWord = value;
            }
        }

        #endregion
    }
}
