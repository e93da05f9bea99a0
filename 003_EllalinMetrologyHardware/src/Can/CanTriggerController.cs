namespace Ellalin.Metrology.Hardware.Can
{
    using System;
    using Ellalin.Metrology.Can;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Can.Network;
    using Ellalin.Metrology.Can.EllalinCan.Bridge;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Hardware.FrameGrabbing;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    [ActivationFactory("CAN")]
    public class CanTriggerController : ConfigurableMbrObject, ITriggerController
    {
        /// <summary>
        /// used to access the trigger frame when connected via HBS
        /// on MTX and ZX, it is always 127 (0x7F)
        /// </summary>
        private const int BridgeNodeId = 127;

        /// <summary>
        /// index of the object dictionary entry that handles trigger frame number
        /// </summary>
        private const int TriggerFrameRegisterIndex = 0x2010;

        /// <summary>
        /// subindex of the object dictionary entry that handles trigger frame number
        /// </summary>
        private const int TriggerFrameRegisterSubIndex = 0x5; //Subindex 5 is in the manual

        /// <summary>
        /// Sub index of the object dictionary entry that handles trigger frame number
        /// Entering a value of zero at this sub index will reset the trigger
        /// </summary>
        private const int TriggerResetRegisterSubIndex = 0x2;

        private EllalinCanBridgeNode bridgeNode;
        public CanTriggerController(ConfigurationSection configuration, HardwareDeviceCollection devices)
        {
            SetDeviceReference(configuration, devices);
        }

        /// <summary>
        /// This will return a reference to the device that needs to be triggered
        /// When Zx connects a Soro through a Bridge, the bridgeNode is used for triggering
        /// in ZX and Master MTX Soro you do not need a Bridge node
        /// </summary>
        /// <param name="configuration">The configSection of "4001" in either Threshold.config or Threshold8bit.Config</param>
        /// <param name="devices">a reference to the device collection class</param>
        private void SetDeviceReference(ConfigurationSection configuration, HardwareDeviceCollection devices)
        {
            ConfigurationSection configSection;
            if (string.Compare(configuration.Name, "TriggerController", true) == 0)
            {
                configSection = configuration;
            }
            else
            {
                configSection = configuration.GetSection("TriggerController");
            }
            if (configSection != null)
            {
                bridgeNode = GetCanBridgeNode(configSection, devices);
            }
        }

        /// <summary>
        /// This routine grabs a referance to the Bridge node used to trigger slave MTX.
        /// The node we trigger does not have to be a Bridge node, but Bridge can trigger
        /// many slave MTX simultaneously
        /// </summary>
        /// <param name="triggerSection">The configSection of "4001" in either Threshold.config or Threshold8bit.Config</param>
        /// <param name="devices">a reference to the device collection class</param>
        /// <returns>a reference to the Bridge node</returns>
        private static EllalinCanBridgeNode GetCanBridgeNode(ConfigurationSection triggerSection, HardwareDeviceCollection devices)
        {
            string networkId = triggerSection.GetValue("NetworkReference");
            CanOpenNetwork network = devices[networkId] as CanOpenNetwork;
            EllalinCanBridgeNode bridgeNode = null;
            if (network != null)
            {
                CanNodeCollection nodes = network.Nodes;
                foreach (CanNode node in nodes)
                {
                    if (node is EllalinCanBridgeNode)
                    {
                        bridgeNode = node as EllalinCanBridgeNode;
                        break;
                    }
                }
            }
            return bridgeNode;
        }

        /// <summary>
        /// Implement ITirggerController.DisableTrigger
        /// </summary>
        public void DisableTrigger()
        {
            if (bridgeNode != null)
            {
                bridgeNode.SetTriggerFrame(0x0000);
            }
            else
            {
                if (EllalinCanBridge.Instance.IsConnected)
                {
                    EllalinCanBridge.Instance.SdoWrite(new Sdo(BridgeNodeId, TriggerFrameRegisterIndex,
                        TriggerFrameRegisterSubIndex, BitConverter.GetBytes((UInt16)0)));
                }
            }
        }

        /// <summary>
        /// Implement ITirggerController.EnableTrigger
        /// </summary>
        public void EnableTrigger()
        {
            if (bridgeNode != null)
            {
                bridgeNode.ResetTrigger();
            }
            else
            {
                if (EllalinCanBridge.Instance.IsConnected)
                {
                    EllalinCanBridge.Instance.SdoWrite(new Sdo(BridgeNodeId, TriggerFrameRegisterIndex,
                        TriggerResetRegisterSubIndex, BitConverter.GetBytes((UInt16)0)));
                }
            }
        }
    }
}
