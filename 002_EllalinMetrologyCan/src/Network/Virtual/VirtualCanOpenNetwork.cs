/*
 * Runs a CANopen network through an ICanInterface without sending any NMT traffic. Connect
 * connects the interface and copies its IsConnected value. When connected,
 * InitializeImplementation initializes the interface and then each node. NMT sends only check
 * their argument or log, and GetNmt always reports NodeState.No. CanInterface must be assigned
 * before Connect.
 */
using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network.Virtual;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    public class VirtualCanOpenNetwork : CanOpenNetwork
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(VirtualCanOpenNetwork));

        private ICanInterface canInterface;

        private VirtualCanOpenNetworkSettings settings;

        /// <summary>
        /// Unlike the bridge network, this skips base.InitializeImplementation and does no node
        /// configuration or bus enumeration. An exception from one node is not caught, so it stops
        /// initialization of the nodes after it.
        /// </summary>
        protected override void InitializeImplementation()
        {
            if(log.IsDebugEnabled)
            {
                log.Debug("Initialize.");
            }

            if(IsConnected)
            {
                if(log.IsDebugEnabled)
                {
                    log.Debug("Initialize - Connected, attempting to initialize.");
                }
                
                // The interface is initialized before any node, so nodes start on an initialized
                // interface.
                canInterface.Initialize();

                foreach(CanNode node in Nodes)
                {
                    node.Initialize();
                }

                if(log.IsDebugEnabled)
                {
                    log.Debug("Initialize - Initialization complete.");
                }
                // Reached only when every node initialized without throwing.
                SetHardwareDeviceState(HardwareDeviceState.Initialized);
            }
            else
            {
                if(log.IsDebugEnabled)
                {
                    log.Debug("Initialize - Not connected, initialization not completed.");
                }
            }
        }

        public override void Connect()
        {
            ConnectImpl();
        }

        /// <summary>
        /// Nothing is released here, and IsConnected keeps its last value.
        /// </summary>
        public override void Disconnect()
        {
        }

        /// <summary>
        /// Only rejects a null node; no command is sent.
        /// </summary>
        public override void SendNmt(CanNode node, NmtCommand nmt)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node", "[VirtualCanOpenNetwork.GetNmt]");
            }
        }

        public override void SendNmt(NmtCommand nmt)
        {
            if(log.IsDebugEnabled)
            {
                log.Debug("SendNmt -" + nmt);
            }
        }

        public override NodeState GetNmt(CanNode node)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node", "[VirtualCanOpenNetwork.GetNmt]");
            }

            // Always returns NodeState.No, whatever the node.
            return (NodeState.No);
        }

        public override CanNode GetCanNode(byte nodeId)
        {
            if(nodeId == 0)
            {
                throw new ArgumentException("[VirtualCanOpenNetwork.GetCanNode] invalid node id.");
            }

            // Returns null when no node has this id; id 0 is rejected above.
            int index = Nodes.IndexOf(nodeId);

            return (index != -1)? Nodes[index] : null;
        }

        public override CanNodeCollection GetCanNodes(byte nodeId)
        {
            if(nodeId == 0)
            {
                throw new ArgumentException("[VirtualCanOpenNetwork.GetCanNodes] invalid node id.");
            }

            CanNodeCollection nodes = new CanNodeCollection();

            // Collects every node with a matching id, which is an empty collection when none
            // match.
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
            CanInterface.Connect(String.Empty);
            // IsConnected copies the interface's state after the connect call.
            IsConnected = CanInterface.IsConnected;                        
        }

        public VirtualCanOpenNetworkSettings CanInterfaceSettings
        {
            get { return settings; }
            set { settings = value; }
        }

        public ICanInterface CanInterface
        {
            get { return (canInterface); }
            set { canInterface = value; }
        }

        public override CanNodeCollection Nodes
        {
            // Exposes InnerCanNodes itself, so AddCanNode and GetCanNodes work on the same
            // collection.
            get { return (InnerCanNodes); }
        }
    }
}
