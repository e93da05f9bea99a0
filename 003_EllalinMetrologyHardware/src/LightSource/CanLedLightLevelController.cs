/*
 * Adapts a CANopen LED node to the light level interface. The constructor resolves the node from a
 * network name and a hex node id in configuration, and can attach a light level matcher. With a
 * matcher, callers work in requested percent: SetLightLevel stores that value in the matcher,
 * sends the matcher's raw percent to the LED and reports the raw value in LightLevelChanged, while
 * GetLightLevel returns the requested value. The asynchronous pair sets the level at once and only
 * checks completion at the end.
 */
namespace Ellalin.Metrology.Hardware.LightSource
{
    using System;
    using Ellalin.Metrology.Can;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Can.Device;
    using Ellalin.Metrology.Can.Network;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    [ActivationFactory("CanLed")]
    public class CanLedLightLevelController : HardwareDevice, ILightLevelController
    {
        private const int DefaultLightLevelTimeout = 5000;

        /// <summary>
        /// Null when built by the parameterless constructor, or when the node at the configured id
        /// is not an LedLlc.
        /// </summary>
        private readonly LedLlc _led;

        /// <summary>
        /// Null unless the configuration names a LightLevelMatching path. Every level call checks
        /// it to choose between matched and direct control.
        /// </summary>
        private readonly LightLevelMatchingController _matcher;

        /// <summary>
        /// Light level controller for CAN device.
        /// </summary>
        public CanLedLightLevelController()
        {
        }

        /// <summary>
        /// Light level controller for CAN device.
        /// </summary>
        /// <param name="configSection">The config section.</param>
        /// <param name="devices">The devices.</param>
        public CanLedLightLevelController(ConfigurationSection configSection, HardwareDeviceCollection devices)
        {
            if (object.ReferenceEquals(configSection, null))
            {
                throw new ArgumentNullException("configSection", "Configuration section is a null reference.");
            }

            if (object.ReferenceEquals(devices, null))
            {
                throw new ArgumentNullException("devices", "Device collection is a null reference.");
            }

            string networkId = configSection.GetValue("NetworkReference");
            string nodeId = configSection.GetValue("DeviceReference");
            // Zero means "not configured", so a missing DeviceReference and an explicit "0" both
            // reach the ArgumentException below.
            byte deviceId = 0;

            if (nodeId != null)
            {
                // Parsed as hexadecimal, so "1A" gives node id 26. Text that is not hex, or is
                // above FF, makes Convert throw before any network lookup.
                deviceId = Convert.ToByte(nodeId, 16);
            }

            if (deviceId == 0)
            {
                throw new ArgumentException("Configuration contains invalid reference to can led device.");
            }

            CanOpenNetwork network = devices[networkId] as CanOpenNetwork;
            if (object.ReferenceEquals(network, null))
            {
                throw new ArgumentException("Configuration contains invalid reference to can network.");
            }

            string matchConfigPath = configSection.GetValue("LightLevelMatching");
            if (matchConfigPath != null)
            {
                _matcher = new LightLevelMatchingController(matchConfigPath);
                // When the matcher's raw level changes, the handler applies the requested percent
                // again so that the LED follows the new mapping.
                this._matcher.RawLightLevelChanged += new EventHandler(this.MatchedLightLevelChanged);
            }

            CanNode node = network.GetCanNode(deviceId);
            _led = node as LedLlc;
        }

        public LedLlc CanLed
        {
            get
            {
                return _led;
            }
        }

        protected virtual void OnLightLevelChanging()
        {
            EventDispatcher.Fire(this.LightLevelChanging, this, EventArgs.Empty);
        }

        protected virtual void OnLightLevelChanged(DoubleValueChangedEventArgs e)
        {
            EventDispatcher.Fire(this.LightLevelChanged, this, e);
        }

        private void MatchedLightLevelChanged(object sender, EventArgs e)
        {
            this.SetLightLevel(LightLevelMatcher.RequestedLightLevelPercent);
        }

        public double GetLightLevel()
        {
            if (this.LightLevelMatcher != null)
            {
                return this.LightLevelMatcher.RequestedLightLevelPercent;
            }
            // Without a matcher, the value is read back from the LED node instead of from a stored
            // request.
            return this._led.GetLightLevelPercent();
        }

        public void SetLightLevel(double percent)
        {
            // The changing event fires before the matcher or the LED is touched, so listeners see
            // it even if the LED write then throws.
            OnLightLevelChanging();

            if (this.LightLevelMatcher != null)
            {
                this.LightLevelMatcher.RequestedLightLevelPercent = percent;
                // From here on, percent holds the raw value. Both the LED and the
                // LightLevelChanged arguments get the matched level, not the caller's request.
                percent = this.LightLevelMatcher.RawLightLevelPercent;
            }
            this._led.SetLightLevelPercent(Convert.ToSingle(percent));
            OnLightLevelChanged(new DoubleValueChangedEventArgs(percent));
        }

        #region ILightLevelController Members

        public double LightLevel
        {
            get
            {
                return this.GetLightLevel();
            }

            set
            {
                this.SetLightLevel(value);
            }
        }

        public bool IsStable
        {
            get
            {
                // Always true: this controller tracks no settling state.
                return true;
            }
        }

        public IHardwareDevice HardwareDevice
        {
            get
            {
                return this.CanLed;
            }
        }

        public double StepResolution
        {
            get
            {
                if (this.CanLed != null)
                {
                    // The inverse of the span between the node's maximum and minimum intensity
                    // values.
                    return 1 / (CanLed.MaxIntensityValue - CanLed.MinIntensityValue);
                }

                // With no LED node there is no span, so zero is reported.
                return 0;
            }
        }

        public LightLevelMatchingController LightLevelMatcher
        {
            get { return this._matcher; }
        }

        public IAsyncResult BeginSetLightLevel(double percent, AsyncCallback callback, Object asyncState)
        {
            AsyncResult asyncResult = new AsyncResult(callback, asyncState);
            // The level is set synchronously through the property, so the work is finished before
            // the result object is returned.
            this.LightLevel = percent;
            asyncResult.SetAsCompleted(null, true);
            return asyncResult;
        }

        public void EndSetLightLevel(IAsyncResult asyncResult)
        {
            AsyncResult async = (AsyncResult)asyncResult;
            bool hasCompleted;
            // Waits up to DefaultLightLevelTimeout for completion. Results from BeginSetLightLevel
            // are already complete by this point.
            async.EndInvoke(DefaultLightLevelTimeout, out hasCompleted);
            if (!hasCompleted)
            {
                LightSourceException exception = new LightSourceException("Timed out waiting for led to reach target light level.");
                // The timeout exception is recorded on the result as well as thrown to the caller.
                async.SetAsCompleted(exception, false);
                throw exception;
            }
        }

        public event EventHandler LightLevelChanging;

        public event EventHandler<DoubleValueChangedEventArgs> LightLevelChanged;
        #endregion
    }
}
