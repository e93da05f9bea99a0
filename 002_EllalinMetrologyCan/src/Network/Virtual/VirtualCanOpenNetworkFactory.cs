using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Can.Dcf;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Can.EllalinCan.Bridge;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    /// <summary>
    /// VirtualCanOpenNetwork factory.
    /// </summary>
    public static class VirtualCanOpenNetworkFactory
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(VirtualCanOpenNetworkFactory));

        private static ActivationFactory<CanNode> factory;
        private static ActivationFactory<INodeSimulator> simulatorFactory;

        #region Network Building.

        /// <summary>
        /// Makes a virtual can open network based off the supplied configuration section.
        /// </summary>
        /// <param name="networkSection">The configuration section.</param>
        /// <param name="configurationFilePath">Directory used to look up dcf files.</param>
        /// <returns>The virtual can open network.</returns>
        public static VirtualCanOpenNetwork MakeCanOpenNetwork(ConfigurationSection networkSection, string configurationFilePath)
        {
            if (log.IsDebugEnabled)
            {
                string debug = string.Format("MakeVirtualCanOpenNetwork({0}) from networkSection.", 
                    networkSection.Name);
                log.Debug(debug);
            }

            VirtualCanOpenNetwork nw = new VirtualCanOpenNetwork();
            VirtualCanInterface canInterface = new VirtualCanInterface();
            nw.CanInterface = canInterface;

            nw.ConfigureNodesOnInitialize = networkSection.GetValue<bool>("ConfigureNodesOnInitialize", true);
            
            // Configure Nodes.
            MakeCanNodes(networkSection, nw, canInterface, configurationFilePath);

            // Configure Node Simulators
            MakeNodeSimulators(networkSection, nw, canInterface);

            // Set Id.
            nw.SetNetworkId(networkSection.SectionId);

            return nw;
        }

        /// <summary>
        /// Makes CAN nodes based off the supplied configuration section.
        /// </summary>
        private static void MakeCanNodes(
            ConfigurationSection networkSection, 
            CanOpenNetwork nw, 
            ICanInterface canInterface,
            string configurationFilePath)
        {
            ActivationFactory<CanNode> canNodeFactory = GetCanNodeFactory();

            ConfigurationSection sectionCanNodes = networkSection.GetSection("Nodes");
            if (sectionCanNodes == null)
            {
                sectionCanNodes = networkSection.GetSection("Can Nodes");
            }

            foreach (ConfigurationSection childSection in sectionCanNodes.Sections)
            {
                // Build the DS301 device.
                IDS301Device ds301Dev;
                try
                {
                    ds301Dev = MakeDS301Device(childSection, configurationFilePath, canInterface);
                }
                catch (System.IO.FileNotFoundException fnfEx)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("Unable to create CAN node, missing dcf.", fnfEx);
                    }
                    continue;
                }

                ConfigurationSection sectionDevices = childSection.GetSection("Devices");
                if (sectionDevices != null)
                {
                    // This is node with node peers.
                    foreach (ConfigurationSection grandChildSection in sectionDevices.Sections)
                    {
                        // Make the CAN node and add it to the can network.
                        CanNode cn = MakeCanNode(grandChildSection, ds301Dev, canNodeFactory);
                        nw.AddCanNode(cn);
                    }
                }
                else
                {
                    // Make the CAN node and add it to the can network.
                    CanNode cn = MakeCanNode(childSection, ds301Dev, canNodeFactory);
                    nw.AddCanNode(cn);
                }
            }
        }

        /// <summary>
        /// Makes a virtual can node from the supplied configuration section.
        /// </summary>
        /// <returns>An instance of a virtual can node.</returns>
        private static CanNode MakeCanNode(ConfigurationSection nodeSection, IDS301Device ds301Dev, ActivationFactory<CanNode> canNodeFactory)
        {
            CanNode cn;

            string canNodeType = nodeSection.GetValue("CanNodeType", "Custom");

            if (canNodeType == "Custom")
            {
                string customType = nodeSection.GetValue("CustomType");
                canNodeType = customType;
            }

            if (log.IsInfoEnabled)
            {
                log.InfoFormat("Building CAN node {0}, 0x{1}, {2}.",
                    canNodeType, ds301Dev.NodeId.ToString("X"), ds301Dev.Configuration.FileName);
            }

            // Create the CAN node.
            if (nodeSection.GetValue("CanNodeType", "Custom") == "Custom")
            {
                cn = canNodeFactory.MakeType(canNodeType, new object[] { ds301Dev });
            }
            else
            {
                cn = canNodeFactory.Make(canNodeType, new object[] { ds301Dev });
            }

            if (!string.IsNullOrEmpty(nodeSection.SectionId))
            {
                cn.SetIdString(nodeSection.SectionId);
            }
            else
            {
                cn.SetIdString(nodeSection.Name);
            }

            // Check if node configuration allowed.
            cn.IsConfigurationAllowed = nodeSection.GetValue("ConfigureOnInitialize", true);

            // Check if the node has multiple device profile numbers.
            string profileNumber = nodeSection["ProfileNumber"];
            if (profileNumber != null)
            {
                cn.MultipleDeviceProfileModuleNumber = int.Parse(profileNumber);
            }

            CanErrorHandler.SetErrorHandler(cn, nodeSection);

            CanOpenNetworkFactory.SetParameters(nodeSection, cn);

            return cn;
        }

        /// <summary>
        /// Gets the CAN node factory.
        /// </summary>
        private static ActivationFactory<CanNode> GetCanNodeFactory()
        {
            // If factory specified then bail.
            if (null != factory)
            {
                return factory;
            }

            // Make a new factory of node types. (Should only be once per app.)
            ITypeConstraint constraint = new IsSubClassTypeConstraint(typeof(CanNode));

            factory = new ActivationFactory<CanNode>(constraint);
            factory.Register(typeof(Ellalin.Metrology.Can.Device.LedLlc));
            factory.Register(typeof(EllalinCanBridgeNode));
            factory.Register(typeof(Ellalin.Metrology.Can.EllalinCan.Bridge.EllalinBridgeRampNode));
            factory.Register(typeof(Ellalin.Metrology.Can.EllalinCan.Bridge.EllalinBridgeDigitalRampNode));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.DTObjectiveTurret));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.DTZoomTurret));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.TriplePzt));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.HandHeldRemote));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.DiffuserDisk));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.RingSpot));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.NDWheel));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.LightIntensityMonitor));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.UCanTemperatureSensor));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.TemperatureSensor));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.DualMotor.DMStepperDriver));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.DualMotorZoom));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.DualMotorFocus));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.DualMotorEncodedFocus));
            factory.Register(typeof(Ellalin.Metrology.Can.DS402.DS402Device));
            factory.Register(typeof(Ellalin.Metrology.Can.DS402.DmiRenishawOnStepnet));
            factory.Register(typeof(Ellalin.Metrology.Can.DS401.DS401Device));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.Joystick));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.CanCoder));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.IpsMotor.IpsMotorDriver));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.DualMotor.DMDualBrushTorqueDriver));
            factory.Register(typeof(Ellalin.Metrology.Can.Device.StabilizedLaser));

            return factory;
        }

        /// <summary>
        /// Creates a DS301 device.
        /// </summary>
        /// <param name="nodeSection">Configuration section that contains DS301 information</param>
        /// <param name="configurationFilePath">Directory used to look up the dcf file.</param>
        /// <param name="canInterface">The CAN interface of the device.</param>
        /// <returns>An instance of a ds301 device.</returns>
        private static IDS301Device MakeDS301Device(
            ConfigurationSection nodeSection,
            string configurationFilePath,
            ICanInterface canInterface)
        {
            if (log.IsDebugEnabled)
            {
                string debug = string.Format("MakeDS301Device({0}) from networkSection.",
                    nodeSection.Name);
                log.Debug(debug);
            }

            DS301DeviceType ds301Type = (DS301DeviceType)Enum.Parse(
                typeof(DS301DeviceType), nodeSection.GetValue("DS301Type", "Virtual"),
                true);

            // Build the full path.
            string dcf =  nodeSection.GetValue("DCF");
            string dcfPath = dcf;

            if (!System.IO.File.Exists(dcfPath))
            {
                string[] defDirs = CanOpenNetworkFactory.GetDefaultDcfDirectories();
                foreach (string dir in defDirs)
                {
                    dcfPath = configurationFilePath + System.IO.Path.DirectorySeparatorChar + dir + System.IO.Path.DirectorySeparatorChar + dcf;
                    if (System.IO.File.Exists(dcfPath))
                    {
                        break;
                    }
                }
                
            }

            // If file still doesn't exist then throw an FNFE.
            if (!System.IO.File.Exists(dcfPath))
            {
                throw new System.IO.FileNotFoundException("CAN dcf not found.", dcf);
            }

            IDeviceConfigurationSupplier dcfSupplier = new IniFileDeviceConfigurationSupplier(dcfPath);
            DeviceConfiguration config = dcfSupplier.GetDeviceConfiguration();

            // Node Id specified in the node section takes precedence over the one in 
            // the dcf. 0 in the node section means not specified.
            Byte nodeId = Convert.ToByte(nodeSection.GetValue("NodeId", "0"), 16);
            if (nodeId == 0)
            {
                nodeId = config.DevCommissioning.NodeId;
            }

            IDS301Device ds301Device
                = DS301DeviceFactory.MakeDS301Device(ds301Type, config, canInterface, nodeId);

            return ds301Device;
        }


        #endregion

        #region Node Simulator Methods.
        /// <summary>
        /// Makes node simulators based off the supplied configuration section.
        /// </summary>
        private static void MakeNodeSimulators(
            ConfigurationSection networkSection, 
            CanOpenNetwork nw, 
            VirtualCanInterface canInterface)
        {
            List<string> excludedProperties = new List<string>();
            excludedProperties.Add("Type");

            ActivationFactory<INodeSimulator> nodeSimulatorFactory = GetNodeSimulatorFactory();

            ConfigurationSection nodeSimsSection = networkSection.GetSection("Node Simulators");
            if (nodeSimsSection != null)
            {
                foreach (ConfigurationSection childSection in nodeSimsSection.Sections)
                {
                    // Make the node simulator.
                    INodeSimulator nodeSim;
                    try
                    {
                        nodeSim = MakeNodeSimulator(childSection, nodeSimulatorFactory);
                    }
                    catch (Exception ex)
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.Info("Error creating node simulator.", ex);
                        }
                        continue;
                    }

                    //Add the node simulator to the interface.
                    canInterface.AddNodeSimulator(nodeSim);

                    SetParameters(childSection, nodeSim, excludedProperties);
                }
            }
        }

        /// <summary>
        /// Make a node simulator.
        /// </summary>
        /// <returns>The simulated node.</returns>
        private static INodeSimulator MakeNodeSimulator(ConfigurationSection nodeSection, 
            ActivationFactory<INodeSimulator> nodeSimulatorFactory)
        {
            if (log.IsInfoEnabled)
            {
                log.InfoFormat("Making node simulator with section ({0}).", nodeSection.Name);
            }

            // Get it's type and create it.
            INodeSimulator nodeSim;
            string nodeSimType = nodeSection.GetValue("Type", "Custom");

            nodeSim = nodeSimulatorFactory.MakeType(nodeSimType, new object[] { });
            return nodeSim;
        }
        #endregion
        /// <summary>
        /// Sets all parameters onto specified device, besides exclued parameters.
        /// </summary>
        /// <param name="section">Configuration section where device parameters reside at.</param>
        /// <param name="device">The device who's properties are set.</param>
        /// <param name="excludedProperties">List of properties to not set on device.</param>
        private static void SetParameters(
            ConfigurationSection section, object device, ICollection<string> excludedProperties)
        {
            object tmp = new object();
            if (section != null)
            {
                foreach (ConfigurationKey parameter in section.Parameters)
                {
                    // Skip excluded properties.
                    if (excludedProperties.Contains(parameter.Key))
                    {
                        continue;
                    }

                    DynamicCall.TryInvoke(device, parameter.Key, parameter.Value, out tmp);
                }
            }
        }

        private static ActivationFactory<INodeSimulator> GetNodeSimulatorFactory()
        {
            // If factory already exists then return it.
            if (null != simulatorFactory)
            {
                return simulatorFactory;
            }

            // Create factory.
            ITypeConstraint constraint = new InterfaceTypeConstraint(typeof(INodeSimulator));
            simulatorFactory = new ActivationFactory<INodeSimulator>(constraint);

            return simulatorFactory;
        }
    }
}
