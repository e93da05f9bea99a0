using System;

namespace Ellalin.Metrology.Can.DS401
{
    /// <summary>
    /// Provides data for the analog input 16 change notifications.
    /// </summary>
    public class AnalogInput16ChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The input channel value.
        /// </summary>
        private byte inputChannel;
        /// <summary>
        /// The input value.
        /// </summary>
        private short inputValue;

        /// <summary>
        /// Initializes a new instance of the AnalogInput16ChangedEventArgs
        /// class with the analog 16 info for an object subindex.
        /// </summary>
        /// <param name="channel">The input index.</param>
        /// <param name="value">The input reading.</param>
        public AnalogInput16ChangedEventArgs(byte channel, short value)
        {
            inputChannel = channel;
            inputValue = value;
        }

        /// <summary>
        /// Gets the analog input channel from the object the value is mapped to.
        /// </summary>
        public int Channel
        {
            get
            {
                return inputChannel;
            }
        }

        /// <summary>
        /// Gets the current value of the analog input channel.
        /// </summary>
        public Int16 Input
        {
            get
            {
                return inputValue;
            }
        }

    }
}
