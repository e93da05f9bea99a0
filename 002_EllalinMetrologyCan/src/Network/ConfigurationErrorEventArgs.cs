using System;


namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Event arguments class for the <see cref="CanNetManager.ConfigurationError"/> event.
    /// </summary>
    public class ConfigurationErrorEventArgs : EventArgs
    {
        #region Fields

        private ConfigurationException exception;
        private bool ignore;
    
        #endregion

        #region Constructors

        public ConfigurationErrorEventArgs(ConfigurationException exception)
        {
            this.exception = exception;
        }

        #endregion

        #region Properties

        /// <summary>Gets the CAN Configuration Exception.</summary>
        public ConfigurationException Exception
        {
            get { return this.exception; }
        }

        /// <summary>Gets or sets whether the CAN Configuration Exception message should be ignored as an event.</summary>
        public bool IgnoreEvent
        {
            get { return ignore; }
            set { ignore = value; }
        }
        #endregion
    }
}
