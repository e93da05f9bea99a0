/*
 * Switches a light on and off by writing an 8-bit digital output on a CAN bridge. The constructor
 * validates configuration and looks for a bridge node on the referenced network; when one is
 * found, reads and writes go through it, otherwise they fall back to an SDO transfer via the
 * EllalinCanBridge singleton, and if that is not connected nothing is sent. digitalRegister caches
 * the last value read or written, IsEnabled answers from that cache, and InitializeImplementation
 * seeds it from the hardware.
 */
using System;

using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Instrument.Interfaces.Component;


namespace Ellalin.Metrology.Hardware.LightSource
{
    [ActivationFactory("BridgeAuxiliary", false)]
    public class BridgeAuxiliaryLightSourceController : HardwareDevice, ILightSourceController
    {
        #region Constants

        /// <summary>
        /// SDO address of the output byte (node, object index, subindex), used only on the fallback
        /// path when no bridge node was found.
        /// </summary>
        const int DigitalOutputNodeId = 0x7f;
        const int DigitalOutputRegisterIndex = 0x6200;
        const int DigitalOutputRegisterSubIndex = 0x01;

        #endregion


        #region Fields

        private EllalinCanBridgeNode bridgeNode;

        byte digitalRegister;

        #endregion


        #region Constructors

        public BridgeAuxiliaryLightSourceController()
        {
        }

        /// <summary>
        /// DeviceReference must be a non-zero hex byte, for example "1A" gives 26; a missing or "0"
        /// value is rejected, and text that is not a hex byte makes Convert.ToByte throw.
        /// </summary>
        public BridgeAuxiliaryLightSourceController(ConfigurationSection configSection, HardwareDeviceCollection devices)
        {
            if (object.ReferenceEquals(configSection, null))
                throw new ArgumentNullException("configSection", "Configuration section is a null reference.");

            if (object.ReferenceEquals(devices, null))
                throw new ArgumentNullException("devices", "Device collection is a null reference.");


            string networkId = configSection.GetValue("NetworkReference");
            string deviceReference = configSection.GetValue("DeviceReference");
            byte deviceDefaultObjective = 0;
            if (deviceReference != null)
                deviceDefaultObjective = Convert.ToByte(deviceReference, 16);

            if (deviceDefaultObjective == 0)
                throw new ArgumentException("Configuration contains invalid reference to bridge node.");

            bridgeNode = GetBridgeNode(networkId, devices);
        }

        #endregion

        #region Methods

        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();

            // Initialize data members
            digitalRegister = ReadDigitalOutput8();
        }

        /// <summary>
        /// Returns the first EllalinCanBridgeNode among the network's nodes, or null when the
        /// device named networkId is not a CanOpenNetwork or holds no such node.
        /// </summary>
        static EllalinCanBridgeNode GetBridgeNode(string networkId, HardwareDeviceCollection devices)
        {
            CanOpenNetwork network = devices[networkId] as CanOpenNetwork;
            EllalinCanBridgeNode bridgeNode = null;
            if (!object.ReferenceEquals(network, null))
            {
                CanNodeCollection nodes = network.Nodes;

                foreach (CanNode node in nodes)
                {
                    EllalinCanBridgeNode bn = node as EllalinCanBridgeNode;
                    if (!object.ReferenceEquals(bn, null))
                    {
                        bridgeNode = bn;
                        break;
                    }
                }
            }

            return bridgeNode;
        }

        /// <summary>
        /// When no bridge is reachable the result is 0, which also overwrites the cache, so
        /// IsEnabled then reports true.
        /// </summary>
        byte ReadDigitalOutput8()
        {
            byte value = 0;

            if (!object.ReferenceEquals(bridgeNode, null))
            {
                value = bridgeNode.DigitalOutputRead8();
            }
            else if (EllalinCanBridge.Instance.IsConnected)
            {
                byte[] data = new byte[1];
                EllalinCanBridge.Instance.SdoRead(
                    new Sdo(DigitalOutputNodeId, DigitalOutputRegisterIndex,
                    DigitalOutputRegisterSubIndex, data));

                value = data[0];
            }

            digitalRegister = value;

            return value;
        }

        /// <summary>
        /// The cache is updated only after a write is issued; with no bridge node and no connection
        /// the call does nothing and the cache keeps its old value.
        /// </summary>
        void WriteDigitalOutput8(byte value)
        {
            if (!object.ReferenceEquals(bridgeNode, null))
            {
                bridgeNode.DigitalOutputWrite8(value);
                digitalRegister = value;
            }
            else if (EllalinCanBridge.Instance.IsConnected)
            {
                byte[] data = new byte[1];
                data[0] = value;
                EllalinCanBridge.Instance.SdoWrite(
                    new Sdo(DigitalOutputNodeId, DigitalOutputRegisterIndex, 
                    DigitalOutputRegisterSubIndex, data));

                digitalRegister = value;
            }
        }

        #endregion


        #region ILightSourceController Members

        /// <summary>
        /// Output polarity is inverted: 1 turns the light off and 0 turns it on, matching
        /// IsEnabled, which treats a cached 0 as enabled.
        /// </summary>
        public void DisableLight()
        {
            WriteDigitalOutput8(0x1);
        }

        public void EnableLight()
        {
            WriteDigitalOutput8(0x0);
        }
        #endregion

        #region ILightSource Members

        public IHardwareDevice HardwareDevice
        {
            get
            {
                return bridgeNode;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return (digitalRegister == 0) ? true : false;
            }
            // Writes only when the cached state differs, so setting the current state sends
            // nothing to the bus.
            set
            {
                if (value)
                {
                    if (!IsEnabled)
                        EnableLight();
                }
                else
                {
                    if (IsEnabled)
                        DisableLight();
                }
            }
        }


        #endregion
    }
}
