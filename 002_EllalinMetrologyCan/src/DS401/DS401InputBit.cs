/*
 * Tracks one bit of a DS401 module's 8-bit digital input channels as a boolean. The constructor
 * maps the 1-based input number to a channel and bit mask, reads that channel once, then
 * subscribes to the device's per-channel change event. Every byte, whether read directly or pushed
 * by the device, passes through SetInputByte. SetInputByte applies inversion, updates the cached
 * value and two manual-reset handles, and raises Changed only on a real transition.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Instrument.Interfaces;

namespace Ellalin.Metrology.Can.DS401
{
    public class DS401InputBit : IInputBit, IDisposable
    {
        private DS401Device device;
        private byte channel;
        private byte mask;
        private bool currentValue;
        private bool expectedValue;
        private bool inverted;
        private bool isDisposed;
        public event EventHandler<BitChangedEventArgs> Changed;
        private ManualResetEvent waitHigh = new ManualResetEvent(false);
        private ManualResetEvent waitLow = new ManualResetEvent(true);

        public DS401InputBit(DS401Device device, int inputNumber, bool inverted)
        {
            this.device = device;
            this.inverted = inverted;
            // Inputs are 1-based, eight per channel: input 10 gives channel 9/8+1 = 2 and mask 1
            // << (9%8) = 2. Numbers below 1 or above 2040 make the checked cast throw
            // OverflowException.
            this.channel = checked((byte)((inputNumber - 1) / 8 + 1));
            this.mask = checked((byte)(1 << ((inputNumber - 1) % 8)));
            SetInputByte(this.device.DigitalInputRead8(this.channel));
            // The device raises this for every channel, so the handler drops bytes for other
            // channels.
            this.device.DigitalInput8Changed += new EventHandler<DigitalInput8ChangedEventArgs>(device_DigitalInput8Changed);
        }

        public DS401InputBit(DS401Device device, int inputNumber)
            : this(device, inputNumber, false)
        {
        }

        private void SetInputByte(byte byteIn)
        {
            bool newValue = ((byteIn & this.mask) != 0);

            if (this.inverted)
            {
                newValue = !newValue;
            }

            // Only a transition acts: the handles swap so just one is signalled. Changed fires
            // after the state and handles are updated, so a subscriber reading Value or waiting
            // sees the new level.
            if (!newValue)
            {
                if (this.currentValue)
                {
                    this.currentValue = false;
                    waitHigh.Reset();
                    waitLow.Set();
                    if (Changed != null)
                    {
                        Changed(this, new BitChangedEventArgs(false));
                    }
                }
            }
            else
            {
                if (!this.currentValue)
                {
                    this.currentValue = true;
                    waitLow.Reset();
                    waitHigh.Set();
                    if (Changed != null)
                    {
                        Changed(this, new BitChangedEventArgs(true));
                    }
                }
            }
        }

        private void device_DigitalInput8Changed(object sender, DigitalInput8ChangedEventArgs e)
        {
            if (e.Channel == this.channel)
            {
                SetInputByte(e.Input);
            }
        }
        #region IBit Members

        public bool Value
        {
            get { return this.currentValue; }
        }

        public bool ExpectedValue
        {
            get
            {
                return this.expectedValue;
            }
            set
            {
                this.expectedValue = value;
            }
        }

        #endregion

        /// <summary>
        /// Manual-reset, so this stays signalled while the bit is high and lets every waiter
        /// through until it drops.
        /// </summary>
        public System.Threading.WaitHandle HighWaitHandle
        {
            get { return waitHigh; }
        }

        public System.Threading.WaitHandle LowWaitHandle
        {
            get { return waitLow; }
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposeManagedResources)
        {
            // Repeated calls do nothing; from the finalizer the handles are left alone, as they
            // may already be finalized.
            if (!isDisposed)
            {
                // Dispose of managed resources.
                if (disposeManagedResources)
                {
                    this.device.DigitalInput8Changed -= new EventHandler<DigitalInput8ChangedEventArgs>(device_DigitalInput8Changed);
                    waitHigh.Close();
                    waitLow.Close();
                }
                // Remember that the object has been disposed.
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization of this disposed instance.
            GC.SuppressFinalize(this);
        }

        ~DS401InputBit()
        {
            // Do not re-create Dispose clean-up code here.
            // Pass false as the argument to Dispose(Boolean).
            Dispose(false);
        }

        #endregion
    }
}
