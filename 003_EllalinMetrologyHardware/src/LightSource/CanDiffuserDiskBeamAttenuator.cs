/*
 * Reports whether the light beam is blocked by reading a status flag from a CANopen diffuser-disk
 * node. The configured constructor reads a network name and a hexadecimal node id from
 * configuration. It then finds that network among the hardware devices and takes the node from it.
 * After that, IsBeamBlocked reads motor 1's status word on every access and does not cache it.
 */
namespace Ellalin.Metrology.Hardware.LightSource
{
    using System;
    using Ellalin.Metrology.Can.Device;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Can.Network;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    [ActivationFactory("CanBeamAttenuator", false)]
    public class CanDiffuserDiskBeamAttenuator : IBeamAttenuator
    {
        private DiffuserDisk dDisk;

        #region default construction
        public CanDiffuserDiskBeamAttenuator()
        {
        }
        #endregion

        #region constructor
        public CanDiffuserDiskBeamAttenuator(ConfigurationSection configSection, HardwareDeviceCollection devices)
        {
            if (ReferenceEquals(configSection, null))
            {
                throw new ArgumentNullException("configSection",
                          "[CanDiffuserDiskBeamAttenuator.ctor] configuration section is a null reference.");
            }
            if (ReferenceEquals(devices, null))
            {
                throw new ArgumentNullException("devices",
                          "[CanDiffuserDiskBeamAttenuator.ctor] device collection e is a null reference.");
            }

            string canNodeName = configSection.GetValue("NetworkReference");

            string strReference = configSection.GetValue("DeviceReference");
            byte nodeId = 0;
            if (strReference != null)
            {
                // The reference is parsed as hexadecimal, so "1A" gives node id 26. A non-hex
                // value, or one above FF, throws from Convert.
                nodeId = Convert.ToByte(strReference, 16);
            }
            // A missing reference leaves the id at 0, and it is rejected just like an explicit
            // "0".
            if (nodeId == 0)
            {
                throw new ArgumentException(
                    "[CanDiffuserDiskBeamAttenuator.ctor] configuration contains invalid reference to can diffuser disk device.");
            }

            CanOpenNetwork canNetwork = devices[canNodeName] as CanOpenNetwork;
            if (ReferenceEquals(canNetwork, null))
            {
                throw new ArgumentException("[CanLedLightLevelController.ctor] configuration contains invalid reference to can network.");
            }

            CanNode node = canNetwork.GetCanNode(nodeId);
            // A node of another type leaves dDisk null here rather than throwing.
            dDisk = node as DiffuserDisk;
        }
        #endregion

        #region IBeamAttenuator interface
        /// <summary>
        /// True when motor 1's status word does not report ExternallyEnabled.
        /// </summary>
        public bool IsBeamBlocked => !dDisk.Motor1StatusWord.ExternallyEnabled;
        #endregion 
    }
}
