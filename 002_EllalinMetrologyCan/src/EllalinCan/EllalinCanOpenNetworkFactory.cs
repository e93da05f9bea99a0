/*
 * Builds an EllalinCanOpenNetwork from a configuration section. The network shares the singleton
 * EllalinCanBridge with every DS301 device it creates. Node sections under both "Nodes" and "Can
 * Nodes" are turned into a DS301 device loaded from a DCF file, and then into one or more CanNodes
 * made by a lazily created, cached activation factory. After the nodes, the bridge settings are
 * read, the DLL name is passed to the bridge, the network id is set, and the bridge is
 * initialized. A node whose DCF file cannot be found is logged and skipped, and the rest of the
 * network is still built.
 */
using System;
using System.IO;
using System.Threading;

using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Dcf;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Can.Device.IpsMotor;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Can.EllalinCan
{
    public static class EllalinCanOpenNetworkFactory
    {
        /// <summary>
        /// Created on the first GetCanNodeFactory call and reused for every later network built in
        /// the process.
        /// </summary>
        private static ActivationFactory<CanNode> factory;
        private static readonly ILog log = LogManager.GetLogger(typeof(EllalinCanOpenNetworkFactory));

        /// <summary>
        /// Both node sections are walked in turn, so a node listed in each is added twice. Bridge
        /// settings are read only after all nodes exist and must be assigned before the DLL name is
        /// copied and Bridge.Initialize runs.
        /// </summary>
        public static EllalinCanOpenNetwork MakeCanOpenNetwork(ConfigurationSection networkSection, string configurationFilePath)
        {          
            if (log.IsDebugEnabled)
            {
                string mess = string.Format("MakeEllalinCanOpenNetwork({0}) from networkSection.", networkSection.Name);
                log.Debug(mess);
            }

            // Create network with default bridge.
            EllalinCanOpenNetwork network = new EllalinCanOpenNetwork();
            // EllalinCanBridge.Instance is also the bridge passed to each DS301 device in
            // MakeDS301Device, so the network and its devices talk through the same object.
            network.Bridge = EllalinCanBridge.Instance;
            // When the keys are absent, nodes are configured on initialize by default and the
            // open-connection check is off.
            network.ConfigureNodesOnInitialize = networkSection.GetValue("ConfigureNodesOnInitialize", true);
            network.CheckForOpenConnection = networkSection.GetValue("CheckForOpenConnection", false);

            // Create the node sections
            ActivationFactory<CanNode> canNodeFactory = GetCanNodeFactory();
            ConfigurationSection nodesSection = networkSection.GetSection("Nodes");
            if (nodesSection != null)
            {
                foreach (ConfigurationSection nodeSection in nodesSection.Sections)
                {
                    MakeDevices(nodeSection, configurationFilePath, canNodeFactory, network);
                }
            }
            nodesSection = networkSection.GetSection("Can Nodes");
            if (nodesSection != null)
            {
                foreach (ConfigurationSection nodeSection in nodesSection.Sections)
                {
                    MakeDevices(nodeSection, configurationFilePath, canNodeFactory, network);
                }
            }

            network.BridgeSettings = GetBridgeSettings(networkSection);
            network.Bridge.EllalinCanOpenDll = network.BridgeSettings.EllalinCanOpenDll;

            network.SetNetworkId(networkSection.SectionId);
            network.Bridge.Initialize();

            if (log.IsInfoEnabled)
            {
                log.InfoFormat("Initializing connection to CAN Network at {0}", network.BridgeSettings.Address);
            }

            return network;
        }

        /// <summary>
        /// Each node section yields exactly one DS301 device. If the section has a "Devices"
        /// subsection, each child becomes its own CanNode sharing that device; for example, two
        /// children give two nodes on one device. Otherwise the node section itself describes the
        /// single CanNode. Only FileNotFoundException is caught here; other failures propagate to
        /// MakeCanOpenNetwork.
        /// </summary>
        private static void MakeDevices(ConfigurationSection nodeSection, string configurationFilePath, ActivationFactory<CanNode> canNodeFactory, EllalinCanOpenNetwork nw)
        {
            IDS301Device dev;
            try
            {
                dev = MakeDS301Device(nodeSection, configurationFilePath);
            }
            catch (FileNotFoundException fnfe)
            {
                if (log.IsErrorEnabled)
                {
                    string mess = string.Format("Unable to create CAN node ({0}), missing dcf {1}."
                        , nodeSection.Name, nodeSection.GetValue("DCF", string.Empty));
                    log.Error(mess, fnfe);
                }
                return;
            }
            ConfigurationSection deviceSections = nodeSection.GetSection("Devices");
            CanNode node;
            if (deviceSections != null)
            {
                foreach (ConfigurationSection deviceSection in deviceSections.Sections)
                {
                    node = MakeCanNode(deviceSection, dev, canNodeFactory);
                    nw.AddCanNode(node);
                }
            }
            else
            {
                node = MakeCanNode(nodeSection, dev, canNodeFactory);
                nw.AddCanNode(node);
            }
        }

        /// <summary>
        /// CanNodeType defaults to "Custom", which means the class name comes from CustomType and
        /// MakeType is used; any other value goes to Make. For example, with CanNodeType absent and
        /// CustomType set to "StabilizedLaser", the call is MakeType("StabilizedLaser", dev). The
        /// id string is SectionId when non-empty, otherwise Name.
        /// </summary>
        private static CanNode MakeCanNode(ConfigurationSection nodeSection, IDS301Device ds301Dev, ActivationFactory<CanNode> canNodeFactory)
        {
            CanNode node;

            string nodeType = nodeSection.GetValue("CanNodeType", "Custom");
            if (nodeType == "Custom")
            {
                string customType = nodeSection.GetValue("CustomType");
                nodeType = customType;
            }

            if (log.IsInfoEnabled)
            {
                log.InfoFormat("Building CAN node {0}, 0x{1}, {2}.", nodeType, ds301Dev.NodeId.ToString("X"), ds301Dev.Configuration.FileName);
            }

            // CanNodeType is read again because nodeType may already hold the CustomType value,
            // and that no longer shows which factory call to use.
            if (nodeSection.GetValue("CanNodeType", "Custom") == "Custom")
                node = canNodeFactory.MakeType(nodeType, ds301Dev);
            else
                node = canNodeFactory.Make(nodeType, ds301Dev);

            if (!string.IsNullOrEmpty(nodeSection.SectionId))
                node.SetIdString(nodeSection.SectionId);
            else
                node.SetIdString(nodeSection.Name);

            node.IsConfigurationAllowed = nodeSection.GetValue("ConfigureOnInitialize", true);
            node.IsSleepModeSupported = nodeSection.GetValue("SleepModeSupported", false);

            // ProfileNumber is optional, but if present it must be a decimal integer; int.Parse
            // throws on anything else, and that aborts building the network.
            string profileNumber = nodeSection["ProfileNumber"];
            if (profileNumber != null)
                node.MultipleDeviceProfileModuleNumber = int.Parse(profileNumber);

            CanErrorHandler.SetErrorHandler(node, nodeSection);
            CanOpenNetworkFactory.SetParameters(nodeSection, node);

            return node;
        }
        
        /// <summary>
        /// The constraint requires each registered type to derive from CanNode; only the 26 types
        /// registered below can be built by name.
        /// </summary>
        private static ActivationFactory<CanNode> GetCanNodeFactory()
        {
            if (factory == null)
            {
                IsSubClassTypeConstraint constraint = new IsSubClassTypeConstraint(typeof(CanNode));
                factory = new ActivationFactory<CanNode>(new ITypeConstraint[] { constraint });

                factory.Register(typeof(LedLlc));
                factory.Register(typeof(EllalinCanBridgeNode));
                factory.Register(typeof(EllalinBridgeRampNode));
                factory.Register(typeof(EllalinBridgeDigitalRampNode));
                factory.Register(typeof(DTObjectiveTurret));
                factory.Register(typeof(DTZoomTurret));
                factory.Register(typeof(TriplePzt));
                factory.Register(typeof(HandHeldRemote));
                factory.Register(typeof(DiffuserDisk));
                factory.Register(typeof(RingSpot));
                factory.Register(typeof(NDWheel));
                factory.Register(typeof(LightIntensityMonitor));
                factory.Register(typeof(UCanTemperatureSensor));
                factory.Register(typeof(TemperatureSensor));
                factory.Register(typeof(DMStepperDriver));
                factory.Register(typeof(DualMotorZoom));
                factory.Register(typeof(DualMotorFocus));
                factory.Register(typeof(DualMotorEncodedFocus));
                factory.Register(typeof(DS402Device));
                factory.Register(typeof(DmiRenishawOnStepnet));
                factory.Register(typeof(DS401Device));
                factory.Register(typeof(Joystick));
                factory.Register(typeof(CanCoder));
                factory.Register(typeof(IpsMotorDriver));
                factory.Register(typeof(DMDualBrushTorqueDriver));
                factory.Register(typeof(StabilizedLaser));            
            }
            return factory;
        }

        /// <summary>
        /// DS301Type is parsed case-insensitively and defaults to "EllalinCan"; an unknown name
        /// makes Enum.Parse throw ArgumentException. The DCF value is first tried as given, then
        /// under each default DCF directory below configurationFilePath.
        /// </summary>
        private static IDS301Device MakeDS301Device(ConfigurationSection nodeSection, string configurationFilePath)
        {
            if (log.IsDebugEnabled)
            {
                string mess = string.Format("MakeDS301Device({0}) from networkSection.", nodeSection.Name);
                log.Debug(mess);
            }

            // Ds301 device parameters
            DS301DeviceType deviceType = (DS301DeviceType)Enum.Parse(typeof(DS301DeviceType), nodeSection.GetValue("DS301Type", "EllalinCan"), true);
            string deviceCfgFileName = nodeSection.GetValue("DCF");
            string deviceCfgPath = deviceCfgFileName;

            // if config path not found then look in subdirectories 
            if (!File.Exists(deviceCfgPath))
            {
                string[] dirs = CanOpenNetworkFactory.GetDefaultDcfDirectories();
                foreach (string dir in dirs)
                {
                    // With configurationFilePath P, directory D and file F this tries P, D and F
                    // joined by the platform separator; the first path that exists ends the
                    // search.
                    deviceCfgPath = configurationFilePath + System.IO.Path.DirectorySeparatorChar +
                                    dir + System.IO.Path.DirectorySeparatorChar +
                                    deviceCfgFileName;
                    if (File.Exists(deviceCfgPath))
                        break;
                }
            }

            if (!File.Exists(deviceCfgPath))
            {
                // Reports the bare DCF name rather than the last path tried; MakeDevices catches
                // this exception and skips the node.
                throw new FileNotFoundException("CAN dcf not found.", deviceCfgFileName);
            }

            IDeviceConfigurationSupplier supplier = new IniFileDeviceConfigurationSupplier(deviceCfgPath);

            // Configuration object from configuration supplier
            DeviceConfiguration devCfg = supplier.GetDeviceConfiguration();

            // NodeId is hexadecimal, so "1A" gives 26, and values above FF make Convert.ToByte
            // throw. The default "0" means that the node id in the DCF commissioning data is used.
            byte devNodeId = Convert.ToByte(nodeSection.GetValue("NodeId", "0"), 16);
            if (devNodeId == 0)
                devNodeId = devCfg.DevCommissioning.NodeId;
                
            return DS301DeviceFactory.MakeDS301Device(deviceType, devCfg, EllalinCanBridge.Instance, devNodeId);
        }

        /// <summary>
        /// Reads the "EllalinCanBridge" subsection, with defaults of baud rate 1000, bridge node id
        /// "7F" parsed as hex (127), PDO buffer 10000, timeout 2000, three connect retries and a
        /// retry delay of 2000. The MAC and IP are parsed only when present; otherwise the Address
        /// values set up by a new EllalinCanBridgeSettings are kept.
        /// </summary>
        private static EllalinCanBridgeSettings GetBridgeSettings(ConfigurationSection networkSection)
        {
            ConfigurationSection bridgeConfiguration = networkSection.GetSection("EllalinCanBridge");
            EllalinCanBridgeSettings bridgeSettings = new EllalinCanBridgeSettings();
            bridgeSettings.BaudRate = bridgeConfiguration.GetValue("BaudRate", 1000);
            bridgeSettings.NodeId = Convert.ToByte(bridgeConfiguration.GetValue("NodeId", (0x7F).ToString("X")), 16);
            bridgeSettings.PdoBufferSize = bridgeConfiguration.GetValue("PdoBufferSize", 10000);
            bridgeSettings.TcpTimeout = bridgeConfiguration.GetValue("Timeout", 2000);
            bridgeSettings.EllalinCanOpenDll = bridgeConfiguration.GetValue("EllalinCanOpenDll", "EllalinCANopen.dll");

            bridgeSettings.ConnectRetryCount = bridgeConfiguration.GetValue("ConnectRetryCount", 3);
            bridgeSettings.ConnectRetryDelay = bridgeConfiguration.GetValue("ConnectRetryDelay", 2000);

            if (bridgeConfiguration.GetValue("Mac") != null)
            {
                bridgeSettings.Address.MacAddress = BridgeMacAddress.Parse(bridgeConfiguration.GetValue("Mac"));
            }
            if (bridgeConfiguration.GetValue("IP") != null)
            {
                bridgeSettings.Address.IPAddress = BridgeIPAddress.Parse(bridgeConfiguration.GetValue("IP"));
            }
            return bridgeSettings;
        }
    }
}
