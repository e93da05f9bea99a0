using System;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// DS402 digital output bit.
    /// </summary>
    public class DS402OutputBit : IOutputBit
    {
        /// <summary>
        /// The motion controller that implements DS402 protocol.
        /// </summary>
        protected DS402Device device;
        private uint mask; // bit mask within the DS402's IO bit array.
        private Boolean currentValue; // current value of this output bit.
        private bool inverted; // true if this output value is conceptually inverted.

        /// <summary>
        /// This event is raised when this output bit's value changes by writing this property.
        /// But other processes may change this output bit's value without notice to this device.
        /// It's safe to assume no event is raised if this output bit is written a new value that
        /// is the same as the old value.
        /// </summary>
        public event System.EventHandler<BitChangedEventArgs> Changed;

        /// <summary>
        /// Constructs the object
        /// </summary>
        ///
        /// <param name="device">Parent DS402 motion controller this bit belong to.</param>
        /// <param name="outputNumber">Index of this bit in the parent's I/O bit array,
        /// start at index number 1.</param>
        public DS402OutputBit(DS402Device device, int outputNumber, Boolean invert)
        {
            this.device = device;
            mask = (uint)(1 << (outputNumber-1));
            inverted = invert;
            currentValue = (mask & this.ReadDigitalOutputs ()) != 0;
            if (inverted) {
                currentValue = !currentValue;
            }
        }

        /// <summary>
        /// Read all digital outputs that this device can see
        /// </summary>
        /// <returns>bits that represent the state of the outputs</returns>
        [CLSCompliant(false)]
        protected virtual uint ReadDigitalOutputs() {
            return device.ReadDigitalOutputs ();
        }

        /// <summary>
        /// Write all digital outputs that this device can see
        /// </summary>
        /// <param name="outputs">bits that represent the state of all the outputs</param>
        [CLSCompliant(false)]
        protected virtual void WriteDigitalOutputs(uint outputs) {
            device.WriteDigitalOutputs (outputs);
        }

    #region IInputBit Members

        public Boolean Value
        {
            get
            {
                Boolean newValue = (mask & ReadDigitalOutputs ()) != 0;
                if (inverted) {
                    newValue = !newValue;
                }
                if (newValue != currentValue) {
                    // any subclass of this bit may change the state of this bit
                    // without notice to this instance, then we need to fire
                    // changed event at read when we learn the value of this
                    // output bit has been changed by some other process.
                    currentValue = newValue;    // do not put in the the lock
                    if (Changed != null)
                        Changed (this, new BitChangedEventArgs (newValue));
                }
                return currentValue;
            }
            set
            {
                Boolean newValue = value;
                if (inverted) {
                    newValue = !newValue;
                }
                if (newValue)
                    WriteDigitalOutputs (ReadDigitalOutputs () | mask);
                else
                    WriteDigitalOutputs (ReadDigitalOutputs () & ~mask);
                if (value != currentValue) {
                    currentValue = value;    // do not put in the the lock
                    if (Changed != null)
                        Changed (this, new BitChangedEventArgs (value));
                }
            }
        }

        /// <summary>
        /// Returns the last this bit's value has been written.
        /// The DS402 device doesn't support read PDO, so this bit doesn't physically
        /// know its last value. But logically it knows this value because it's only
        /// acquired when it's Value property is written.
        /// </summary>
        public Boolean ExpectedValue {
            get { return currentValue; }
            set { }
        }

    #endregion
    }
}
