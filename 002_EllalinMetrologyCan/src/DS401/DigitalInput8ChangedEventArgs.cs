/*
 * Event data holding a channel number and an 8-bit input value, both set once in the constructor
 * and read back through properties.
 */
using System;

namespace Ellalin.Metrology.Can.DS401
{
    /// <summary>
    /// 
    /// </summary>
    public class DigitalInput8ChangedEventArgs : EventArgs
    {
        #region Fields
        private byte inputChannel;
        private byte inputValue;
        #endregion

        #region Constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="value"></param>
        public DigitalInput8ChangedEventArgs(byte channel, byte value)
        {
            inputChannel = channel;
            inputValue = value;
        }
        #endregion

        #region Properties
        /// <summary>
        /// 
        /// </summary>
        public Int32 Channel
        {
            // Widens the stored byte to Int32, so callers only ever see 0 to 255.
            get { return inputChannel; }
        }

        /// <summary>
        /// 
        /// </summary>
        public byte Input
        {
            // Returns the raw byte exactly as it was passed to the constructor.
            get { return inputValue; }
        }
        #endregion
    }
}
