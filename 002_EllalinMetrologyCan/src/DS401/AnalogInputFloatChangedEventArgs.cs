using System;

namespace Ellalin.Metrology.Can.DS401
{
    /// <summary>
    /// AnalogInputFloatChangedEventArgs provide event information for the DS-401
    /// AnalogInputFloatChanged Event when it is received from the instrument.
    /// </summary>
    public class AnalogInputFloatChangedEventArgs : EventArgs
    {
        #region Construction

        /// <summary>
        /// Initialize the event arguments with the specified channel and value
        /// reported by the DS-401 board..
        /// </summary>
        /// <param name="channel">analog input channel</param>
        /// <param name="value">the amount the analog input is above or below a zero point.
        /// This value may be either positive or negative.</param>
        public AnalogInputFloatChangedEventArgs(byte channel, float value)
        {
            inputChannel = channel;
            inputValue = value;
        }

        #endregion

        #region Public Properties

        public int Channel
        {
            get
            {
                return inputChannel;
            }
        }

        public float Input
        {
            get
            {
                return inputValue;
            }
        }

        #endregion

        #region Private Fields

        private byte inputChannel;
        private float inputValue;

        #endregion
    }
}
