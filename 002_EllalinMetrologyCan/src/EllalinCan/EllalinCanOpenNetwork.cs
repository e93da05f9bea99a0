/*
 * Runs a CANopen network through an EllalinCanBridge. Connect looks for the bridge by MAC address,
 * and also by IP when one is set, retrying the bridge enumeration. It then connects and compares
 * the bridge's node id and baud rate with BridgeSettings. If they differ, it writes the settings
 * to the bridge and connects again, then sets the PDO buffer size and TCP timeout.
 * InitializeImplementation runs the base step and then, only when connected, can move nodes that
 * need configuration through pre-operational, configuration and start. After that it enumerates
 * the bus, logs each node's search result, and initializes the nodes that were found or that
 * support sleep mode. Bridge and BridgeSettings must be assigned before Connect is called.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;

using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.EllalinCan
{
    public class EllalinCanOpenNetwork : CanOpenNetwork
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(EllalinCanOpenNetwork));
        public const int DefaultBaudRate = 1000; //kbs
        public const int DefaultPdoBufferSize = 10*1000; //10K
        public const int DefaultTcpTimeout = 2000; //[msec]
        public const int DefaultNodeId = 127;
        public const string DefaultEllalinCanOpenDll = "EllalinCANopen.dll";
        /// <summary>
        /// ConnectImpl clamps this count with Math.Max(count, 1), so a count of 0 still makes one
        /// enumeration pass.
        /// </summary>
        public const int DefaultConnectRetryCount = 3; //[times to retry connecting]
        public const int DefaultConnectRetryDelay = 2000; //[msec]
        private EllalinCanBridge bridge;
        private EllalinCanBridgeSettings ellalinCanBridgeSettings;
        private BridgeVirtualNode virtualNode;

        protected override void InitializeImplementation()
        {
            if(log.IsInfoEnabled)
            {
                log.Trace("Initialize.");
            }
            
            base.InitializeImplementation();

            if(IsConnected)
            {
                if(log.IsTraceEnabled)
                {
                    log.Trace("Initialize - Connected, attempting to initialize.");
                }

                if(ConfigureNodesOnInitialize)
                {
                    // Collects each node id only once. A second node with an id already in the
                    // collection gets no extra NMT command and is not configured twice.
                    CanNodeCollection configuredNodes = new CanNodeCollection();
                    foreach(CanNode node in Nodes)
                    {
                        if(InnerConfigurationManager.DoesNodeRequireConfiguration(node) && !configuredNodes.Contains(node.NodeId))
                        {
                            SendNmt(node, NmtCommand.PreOperational);
                            configuredNodes.Add(node);
                        }
                    }

                    // Order matters: nodes are put into pre-operational and waited on before
                    // ConfigureNodes runs, and they are started only after configuration. Each
                    // wait passes 5000 as its limit.
                    WaitUntilNmtState(configuredNodes, NodeState.PreOperational, 5000);                    
                    InnerConfigurationManager.ConfigureNodes(configuredNodes);
                    
                    foreach(CanNode node in configuredNodes)
                    {
                        SendNmt(node, NmtCommand.Start);
                    }
                    WaitUntilNmtState(configuredNodes, NodeState.Operational, 5000);
                }

                NodeSearchResult[] searchResults;
                string info = String.Empty;

                // The result array is indexed by node id, so each node's entry is looked up
                // directly with searchResults[node.NodeId].
                searchResults = bridge.EnumerateNodes();

                foreach (CanNode node in Nodes)
                {
                    if (searchResults[node.NodeId] != NodeSearchResult.Found)
                    {
                        // A missing node that supports sleep mode is logged at trace level rather
                        // than as an error, because the search cannot tell whether it is sleeping.
                        if (!node.IsSleepModeSupported)
                        {
                            info = string.Format("CAN node 0x{0} ({1}): {2}.", node.NodeId.ToString("X"), node.DeviceIdString, searchResults[node.NodeId]);
                            log.Error(info);
                        }
                        else
                        {
                            info = string.Format("CAN  node 0x{0} ({1}): {2} *unable to detect if sleeping.", node.NodeId.ToString("X"), node.DeviceIdString, searchResults[node.NodeId]);
                            log.Trace(info);
                        }
                    }
                    else
                    {
                        info = string.Format("CAN node 0x{0} ({1}): {2}.", node.NodeId.ToString("X"), node.DeviceIdString, searchResults[node.NodeId]);
                        log.Trace(info);
                    }
                }

                foreach(CanNode node in Nodes)
                {
                    // Found nodes and sleep-capable nodes are initialized. A failure in one node
                    // is caught and logged, so the loop goes on to the remaining nodes.
                    if(searchResults[node.NodeId] == NodeSearchResult.Found || node.IsSleepModeSupported)
                    {
                        try
                        {
                            if(log.IsTraceEnabled)
                            {
                                log.TraceFormat("Initialize - Initializing CAN node 0x{0:X} of type {1}.", node.NodeId, node.GetType());
                            }

                            node.Initialize();
                        }
                        catch(Exception ex)
                        {
                            info = string.Format("CAN node {0} [0x{1}] unable to initialize.", node.DeviceIdString, node.NodeId.ToString("X"));
                            log.Error(info, ex);
                        }
                    }     
                }

                if(log.IsTraceEnabled)
                {
                    log.Trace("Initialize - Initialization complete.");
                }
                // The network is marked Initialized even when some individual nodes failed to
                // initialize above.
                SetHardwareDeviceState(HardwareDeviceState.Initialized);
            }
            else
            {
                // When not connected, only an error is logged and the hardware state is left
                // unchanged.
                if(log.IsErrorEnabled)
                {
                    log.Error("Error initializing CAN network, not connected.");
                }
            }
           
        }
        
        public override void Connect()
        {
            ConnectImpl();

            // check bridge configuration vs local settings
            byte nodeId;
            int baudRate;
            bridge.GetBridgeConfiguration(out nodeId, out baudRate);

            // Example: the bridge reports 500 while BridgeSettings.BaudRate is 1000. The settings
            // are written to the bridge and ConnectImpl runs a second time.
            if(!Equals(nodeId, BridgeSettings.NodeId) || !Equals(baudRate, BridgeSettings.BaudRate))
            {
                bridge.SetBridgeConfiguration(BridgeSettings.NodeId, BridgeSettings.BaudRate);
                ConnectImpl();
            }
            
            // These are sent only after the final connection, so they apply to the connection
            // actually in use.
            bridge.SetPdoBufferSize(BridgeSettings.PdoBufferSize);
            bridge.SetTcpTimeout(BridgeSettings.TcpTimeout);
        }

        public override void Disconnect()
        {
            // The bridge is disconnected only if it reports a connection, but IsConnected is
            // cleared in every case.
            if(bridge.IsConnected)
            {
                bridge.Disconnect();
            }
            IsConnected = false;
        }

        public override void SendNmt(CanNode node, NmtCommand nmt)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node", "[EllalinCanOpenNetwork.GetNmt]");
            }

            bridge.SetNodeState(node.NodeId, nmt);
        }

        public override void SendNmt(NmtCommand nmt)
        {
            if(log.IsDebugEnabled)
            {
                log.Debug("SendNmt -" + nmt);
            }

            // Node id 0 is the CANopen NMT broadcast address, so the command goes to every node on
            // the bus.
            bridge.SetNodeState(0, nmt);
        }

        public override NodeState GetNmt(CanNode node)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node", "[EllalinCanOpenNetwork.GetNmt]");
            }

            // Returns the node's cached NmtState without querying the bus.
            return (node.NmtState);
        }

        public override CanNode GetCanNode(byte nodeId)
        {
            if(nodeId == 0)
            {
                throw new ArgumentException("[EllalinCanOpenNetwork.GetCanNode] invalid node id.");
            }

            // Returns null rather than throwing when no node has this id; id 0 is rejected above.
            int index = Nodes.IndexOf(nodeId);

            return (index != -1)? Nodes[index] : null;
        }

        public override CanNodeCollection GetCanNodes(byte nodeId)
        {
            if(nodeId == 0)
            {
                throw new ArgumentException("[EllalinCanOpenNetwork.GetCanNodes] invalid node id.");
            }

            CanNodeCollection nodes = new CanNodeCollection();

            // Returns every node in InnerCanNodes with a matching id, which is an empty collection
            // when none match.
            foreach(CanNode node in InnerCanNodes)
            {
                if(node.NodeId.Equals(nodeId))
                {
                    nodes.Add(node);
                }
            }

            return (nodes);
        }

        public override CanNode GetCanNode(string instNodeId)
        {
            return (Nodes[instNodeId]);
        }

        public override void AddCanNode(CanNode node)
        {
            Nodes.Add(node);
        }

        private void ConnectImpl()
        {
            BridgeAddress addr = null;
            BridgeAddress learnedAddr = BridgeSettings.Address;

            // only supports mac address as the primary address
            if(learnedAddr.IsEmpty || learnedAddr.MacAddress.IsEmpty)
            {
                throw new ApplicationException("EllalinCanOpenNetwork.Connect bridge address is not specified.");
            }

            // Example: ConnectRetryCount 3 gives up to three enumerations with a ConnectRetryDelay
            // pause between them. A count of 0 or less still gives one pass.
            int retriesLeft = Math.Max(BridgeSettings.ConnectRetryCount, 1);

            while(addr == null && retriesLeft > 0)
            {
                BridgeAddressCollection addrs = bridge.EnumerateBridges();

                foreach(BridgeAddress addrEnum in addrs)
                {
                    bool matched = true;

                    if(!addrEnum.MacAddress.Equals(learnedAddr.MacAddress))
                    {
                        matched = false;
                    }

                    // The MAC address must always match; the IP address is compared only when the
                    // learned address has one.
                    if(!learnedAddr.IPAddress.IsEmpty && !addrEnum.IPAddress.Equals(learnedAddr.IPAddress))
                    {
                        matched = false;
                    }

                    if(matched)
                    {
                        addr = addrEnum;
                        break;
                    }
                }

                retriesLeft--;

                // The pause happens only when another attempt remains, so the last failed pass
                // throws without waiting.
                if(ReferenceEquals(addr, null) && retriesLeft > 0)
                {
                    Thread.Sleep(BridgeSettings.ConnectRetryDelay);

                }
            }

            if(addr == null)
            {
                throw new ApplicationException("EllalinCanOpenNetwork.Connect bridge not found.");
            }

            bridge.Connect(addr, CheckForOpenConnection);
            // IsConnected mirrors what the bridge reports after Connect rather than being assumed
            // true.
            IsConnected = bridge.IsConnected;
        }
        
        public EllalinCanBridgeSettings BridgeSettings
        {
            get { return ellalinCanBridgeSettings; }
            set { ellalinCanBridgeSettings = value; }
        }

        public EllalinCanBridge Bridge
        {
            get { return (bridge); }
            set { bridge = value; }
        }

        public BridgeVirtualNode VirtualNode
        {
            get { return virtualNode; }
            set { virtualNode = value; }
        }

        public override CanNodeCollection Nodes
        {
            // Exposes InnerCanNodes itself, so nodes added through AddCanNode are the same ones
            // that GetCanNodes scans.
            get { return (InnerCanNodes); }
        }
    }
}
