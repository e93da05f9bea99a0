/*
 * Adapts a hand-held remote node on a CANopen network to the wand device interface. The
 * constructor validates the configuration, parses the node address as hexadecimal, finds the
 * network in the device collection, takes the node at that address and subscribes to its button
 * events. Each button press is turned into wand button arguments and raised again as
 * ButtonPressed. Enabled and HardwareDevice pass straight through to the remote node. The device
 * id, id string and hardware state are held only in this object.
 */
namespace Ellalin.Metrology.Hardware.Wand
{
    using System;
    using System.ComponentModel;

    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;
    using Ellalin.Metrology.Can.Network;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Can.Device;


    /// <summary>
    /// Implementation of can wand class.
    /// </summary>
    [ActivationFactory("CanWand", false)]
    public class CanWandDevice : IWandDevice
	{
        /// <summary>
        /// One logger shared by all instances. The constructor writes to it only when debug logging
        /// is enabled, just before throwing on bad configuration.
        /// </summary>
        readonly static ILog log = 
            LogManager.GetLogger(typeof(CanWandDevice));

        /// <summary>
        /// Internal hand held remote device.
        /// </summary>
        private HandHeldRemote remote;

        /// <summary>
        /// Changed only through SetHardwareDeviceState. Initialize, Reset and Shutdown leave it as
        /// it is.
        /// </summary>
        private HardwareDeviceState deviceState;
        
        /// <summary>
        /// Device id from configuration file.
        /// </summary>
        private int deviceId;

        /// <summary>
        /// Device id from configuration file.
        /// </summary>
        private string deviceIdString;

        /// <summary>
        /// The checks run in order: arguments, DeviceId, node address, then network. The first
        /// failure logs a debug message and throws, so no event subscription is made on failure.
        /// </summary>
        public CanWandDevice(ConfigurationSection configSection, HardwareDeviceCollection devices)
        {
            #region Parameter check
            if (configSection == null)
            {
                if (log.IsDebugEnabled)
                {
                    string message = String.Format("Enable to create device, " + 
                        "config section null");
                    log.Debug(message);
                }

                throw new ArgumentNullException("configSection");
            }

            if (devices == null)
            {
                if (log.IsDebugEnabled)
                {
                    string message = String.Format("Enable to create device " + 
                        "devices null");
                    log.Debug(message);
                }
                throw new ArgumentNullException("devices");
            }
            #endregion
            
            #region Configuration parameter check
            
            // DeviceId is required as text only. It is stored in deviceIdString, and the numeric
            // deviceId comes separately from SetId.
            string deviceIdString = configSection.GetValue("DeviceId");
            if (String.IsNullOrEmpty(deviceIdString))
            {
                if (log.IsDebugEnabled)
                {
                    string message = String.Format("Enable to create device, " + 
                        "DeviceId not specified");
                    log.Debug(message);
                }

                throw new ArgumentException(
                    "DeviceId must be specified", "configSection");
            }
            this.deviceIdString = deviceIdString;
            
            // Check for can device reference
            string networkId = configSection.GetValue("NetworkReference");
            // DeviceReference holds the CAN node address. When it is missing, the address stays 0
            // and is rejected below.
            string canNodeAddressString = 
                configSection.GetValue("DeviceReference");
            byte canNodeAddress = 0;
            if (canNodeAddressString != null)
            {
                // The value is parsed as base 16, so "1A" gives node 26. Text that is not
                // hexadecimal, or that exceeds 0xFF, makes Convert.ToByte throw instead of
                // reaching the zero check.
                canNodeAddress = Convert.ToByte(canNodeAddressString, 16);
            }
            // Zero is treated as no address, so both a missing DeviceReference and an explicit "0"
            // are rejected.
            if (canNodeAddress == 0)
            {
                if (log.IsDebugEnabled)
                {
                    string message = String.Format("Enable to create device, " +
                        "invalid reference to can wand device");
                    log.Debug(message);
                }
                
                throw new ArgumentException(
                    "Invalid reference to can wand device.", 
                    "configSection");
            }

			// NetworkReference must name a CanOpenNetwork in the collection. A device of another
			// type gives null through the 'as' cast and is reported as an invalid network
			// reference.
			CanOpenNetwork network = devices[networkId] as CanOpenNetwork;
            if (object.ReferenceEquals(network, null))
            {
                if (log.IsDebugEnabled)
                {
                    string message = String.Format("Enable to create device, " +
                        "invalid reference to can network");
                    log.Debug(message);
                }

                throw new ArgumentException(
                    "Invalid reference to can network.", "configSection");
            }

            #endregion
                        
            CanNode canNode = network.GetCanNode(canNodeAddress);
            // The node is used as a HandHeldRemote, which supplies the button event and the
            // Enabled flag this wrapper exposes.
            this.remote = canNode as HandHeldRemote;
			
            // Button presses from the node reach wand listeners only through this subscription and
            // remoteButtonPressed.
            remote.ButtonPressed += new EventHandler<HandHeldRemoteButtonPressedEventArgs>(remoteButtonPressed);
        }

        #region IWandDevice Members

        /// <summary>
        /// Reads and writes the remote node's Enabled flag directly, with no separate copy kept
        /// here.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.remote.Enabled;
            }
            set
            {
                this.remote.Enabled = value;
            }
        }

        public IHardwareDevice HardwareDevice
        {
            get { return this.remote; }
        }

        /// <summary>
        /// Raised when system receives notification from hand held wand.
        /// </summary>
        public event EventHandler<WandButtonPressedEventArgs> ButtonPressed;
        #endregion

        /// <summary>
        /// Sets current state of device.
        /// </summary>
        /// <param name="state"></param>
        protected void SetHardwareDeviceState(HardwareDeviceState state)
        {
            deviceState = state;
        }

        #region IHardwareDevice Members

        /// <summary>
        /// Sets device id.
        /// </summary>
        /// <param name="id"></param>
        public void SetId(int id)
        {
            deviceId = id;
        }

        /// <summary>
        /// Initialize, Reset and Shutdown do nothing, so HardwareDeviceState changes only through
        /// SetHardwareDeviceState.
        /// </summary>
        public void Initialize()
        {
        }

        public void Reset()
        {
        }

        public void Shutdown()
        {
        }

        public HardwareDeviceState HardwareDeviceState
        {
            get { return deviceState; }
        }

        public bool IsInitialized
        {
            get
            {
                // Any state other than Uninitialized counts as initialized. Since Initialize sets
                // no state, this reflects only the last value passed to SetHardwareDeviceState.
                return HardwareDeviceState != Instrument.Interfaces.Component.HardwareDeviceState.Uninitialized;
            }
        }

        public int DeviceId
        {
            get { return deviceId; }
        }

        public string DeviceIdString
        {
            get { return this.deviceIdString; }
        }
        #endregion

        #region Private Methods
        private void remoteButtonPressed(
            object sender, 
            HandHeldRemoteButtonPressedEventArgs e)
        {
            // The remote's button value is cast to WandButtons by its underlying number, so the
            // two enumerations must agree value for value.
            WandButtonPressedEventArgs args = new WandButtonPressedEventArgs((WandButtons)e.Button);
            OnButtonPressed(args);
        }

        /// <summary>
        /// Raises the <see cref="ButtonPressed"/> event.
        /// </summary>
        /// <param name="e">Event argument.</param>
        protected void OnButtonPressed(WandButtonPressedEventArgs e)
        {
            // With no subscribers, the press is dropped silently.
            if (this.ButtonPressed != null)
            {
                this.ButtonPressed(this, e);
            }
        }
        #endregion
    }
}
