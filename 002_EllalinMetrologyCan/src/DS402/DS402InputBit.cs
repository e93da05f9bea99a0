/*
 * Mirrors one bit of a DS402Device's digital input word as a bool. The constructor subscribes to
 * the device's DigitalInputChanged event and seeds the state from DigitalInputs. Every later
 * update goes through SetInputs, which masks the bit, applies any inversion and, only on a real
 * transition, updates Value, swaps the two wait handles and raises Changed. The two handles always
 * hold opposite states, so callers can block on either level. Dispose closes the handles.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Instrument;

namespace Ellalin.Metrology.Can.DS402
{
    public class DS402InputBit : IInputBit, IDisposable
    {
        #region Events

        /// <summary>
        /// This event is raised whenever the bit changes value.
        /// </summary>
        public event EventHandler<BitChangedEventArgs> Changed;

        #endregion

        #region Properties

        /// <summary>
        /// The current value of the bit.
        /// </summary>
        public bool Value
        {
            get { return currentValue; }
        }

        /// <summary>
        /// The expected state of the bit - or for bits that are actively driving
        /// a signal, the desired state of the bit.  When the bit changes to this
        /// state, the Changed event will be raised.
        /// </summary>
        public bool ExpectedValue
        {
            get { return expectedValue; }
            set { expectedValue = value; }
        }

        /// <summary>
        /// A WaitHandle that is set whenever the bit is in an active (high) state.
        /// </summary>
        public WaitHandle HighWaitHandle
        {
            get { return waitHigh; }
        }

        /// <summary>
        /// A WaitHandle that is set whenever the bit is in an inactive (low) state.
        /// </summary>
        public WaitHandle LowWaitHandle
        {
            get { return waitLow; }
        }

        #endregion

        #region Constructors

        public DS402InputBit(DS402Device device, int bitNumber, bool inverted)
        {
            this.device = device;
            this.inverted = inverted;
            // One bit is selected from the 32-bit input word, for example bitNumber 3 gives mask
            // 8.
            this.mask = (uint)(1 << bitNumber);

            this.device.DigitalInputChanged += device_DigitalInputChanged;

            // Seeds the state because the fields start as low; if the bit already reads high this
            // moves it to high, with no Changed handlers attached yet.
            SetInputs(this.device.DigitalInputs);
        }

        public DS402InputBit(DS402Device device, int bitNumber) : this(device, bitNumber, false)
        {
        }

        #endregion

        #region Methods

        private void SetInputs(uint digitalInputs)
        {
            // With mask 8, an input word of 0x0A gives 8, so the bit is set, and inversion then
            // reports it as low.
            bool bitIsSet = ((digitalInputs & mask) != 0);
            if (inverted)
                bitIsSet = !bitIsSet;

            // Transitions happen only when the level differs from currentValue, so repeated words
            // with the same bit raise no events.
            if (bitIsSet == false)
            {
                // bit appears to be clear
                if (currentValue == true)
                {
                    currentValue = false;
                    // The old level's handle is reset before the new one is set, so both are never
                    // set together.
                    waitHigh.Reset();
                    waitLow.Set();
                    // Changed is raised after Value and the handles are updated, so handlers see a
                    // consistent state.
                    if (Changed != null)
                        Changed(this, new BitChangedEventArgs(false));
                }
            }
            else
            {
                // bit appears to be set
                if (currentValue == false)
                {
                    currentValue = true;
                    waitLow.Reset();
                    waitHigh.Set();
                    if (Changed != null)
                        Changed(this, new BitChangedEventArgs(true));
                }
            }
        }

        private void device_DigitalInputChanged(object sender, DigitalInputChangedEventArgs e)
        {
            SetInputs(e.DigitalInput);
        }

        #endregion

        #region Fields
        
        private DS402Device device;
        private uint mask;
        private bool currentValue = false;
        private bool expectedValue = false;
        private ManualResetEvent waitHigh = new ManualResetEvent(false);
        /// <summary>
        /// Starts set to match currentValue false, keeping the handles opposite from construction.
        /// </summary>
        private ManualResetEvent waitLow = new ManualResetEvent(true);
        private bool inverted;

        #endregion

        #region IDisposable Members

        // standard implementation of IDisposable interface

        private bool isDisposed;

        protected virtual void Dispose(bool disposeManagedResources)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!isDisposed)
            {
                // The handles are closed only on an explicit Dispose, not from the finalizer.
                if (disposeManagedResources)
                {
                    // dispose managed resources
                    device.DigitalInputChanged -= device_DigitalInputChanged;
                    waitHigh.Close();
                    waitLow.Close();
                }
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Skips the finalizer because the handles are already closed.
            GC.SuppressFinalize(this);
        }

        ~DS402InputBit()
        {
            Dispose(false);
        }

        #endregion
    }
}
