using System;
using Ellalin.Metrology.Instrument.Interfaces;

namespace Ellalin.Metrology.Can.DS401
{
    /// <summary>
    /// Represents a digital output bit on a DS-401 can node.
    /// </summary>
    public class DS401OutputBit : IOutputBit, IInputBit
    {
        /// <summary>
        /// Backing field for the DS401 device that contains this bit.
        /// </summary>
        private DS401Device device;

        /// <summary>
        /// Backing field for the output number of this bit.
        /// </summary>
        private int outputNumber;

        /// <summary>
        /// Backing field for the current value of this bit.
        /// </summary>
        private bool currentValue;

        /// <summary>
        /// Backing field for whether the value of this bit is inverted.
        /// </summary>
        private bool inverted;

        /// <summary>
        /// Event that is called when this bit has changed value.
        /// </summary>
        public event EventHandler<BitChangedEventArgs> Changed;

        /// <summary>
        /// Initializes a new instance of the DS401OutputBit class.
        /// </summary>
        /// <param name="device">The device instance that contains this bit.</param>
        /// <param name="outputNumber">The DS-401 output number this bit represents.</param>
        /// <param name="inverted">Flag to indicate if the bit should be inverted</param>
        public DS401OutputBit(DS401Device device, int outputNumber, bool inverted)
        {
            this.device = device;
            this.outputNumber = outputNumber;
            this.inverted = inverted;
            this.currentValue = device.DigitalOutputReadBit(outputNumber);

            if (this.inverted)
            {
                this.currentValue = !this.currentValue;
            }
        }

        /// <summary>
        /// Gets or sets the value of this bit.
        /// </summary>
        public bool Value
        {
            get
            {
                bool value = device.DigitalOutputReadBit(outputNumber);

                if (inverted)
                {
                    value = !value;
                }

                if (value != currentValue)
                {
                    currentValue = value;

                    if (Changed != null)
                    {
                        Changed(this, new BitChangedEventArgs(this.currentValue));
                    }
                }

                return currentValue;
            }
            set
            {
                bool actual = value;

                if (inverted)
                {
                    actual = !actual;
                }

                device.DigitalOutputWriteBit(outputNumber, actual);

                if (value != currentValue)
                {
                    currentValue = value;

                    if (Changed != null)
                    {
                        Changed(this, new BitChangedEventArgs(this.currentValue));
                    }
                }
            }
        }

        /// <summary>
        /// Default implementation that always returns the current value of the bit. Used for bits 
        /// that do not have an understanding of the switch hysterisis.
        /// </summary>
        public bool ExpectedValue
        {
            get { return currentValue; }
            set { /* no-op */ }
        }
    }
}
