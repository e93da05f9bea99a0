/*
 * Holds connection settings for a CAN bridge as plain get/set properties, with defaults assigned
 * in the constructor and no checks on any value set.
 */
using Ellalin.Metrology.Can.EllalinCan.Bridge;

namespace Ellalin.Metrology.Can.EllalinCan
{
    public class EllalinCanBridgeSettings
    {
        private int baudRate;
        private int tcpTimeout;
        private int pdoBufferSize;
        private byte nodeId;
        private BridgeAddress address;
        private int connectRetryCount;
        private int connectRetryDelay;
        private string ellalinCanOpenDll;

        /// <summary>
        /// Defaults are node 0x7F, timeout 2000, PDO buffer 10000, baud rate 1000 and the library
        /// file name. The retry count and retry delay are not assigned, so they stay 0.
        /// </summary>
        public EllalinCanBridgeSettings()
            : base()
        {
            address = new BridgeAddress();
            nodeId = 0x7F;
            tcpTimeout = 2000;
            pdoBufferSize = 10000;
            baudRate = 1000;
            ellalinCanOpenDll = "EllalinCANopen.dll";
        }

        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        public int PdoBufferSize
        {
            get { return pdoBufferSize; }
            set { pdoBufferSize = value; }
        }

        public int TcpTimeout
        {
            get { return tcpTimeout; }
            set { tcpTimeout = value; }
        }

        public byte NodeId
        {
            get { return nodeId; }
            set { nodeId = value; }
        }

        /// <summary>
        /// The setter accepts any value, null included.
        /// </summary>
        public BridgeAddress Address
        {
            get { return address; }
            set { address = value; }
        }

        public int ConnectRetryCount
        {
            get { return connectRetryCount; }
            set { connectRetryCount = value; }
        }

        public int ConnectRetryDelay
        {
            get { return connectRetryDelay; }
            set { connectRetryDelay = value; }
        }

        public string EllalinCanOpenDll
        {
            get { return ellalinCanOpenDll; }
            set { ellalinCanOpenDll = value; }
        }
    }
}
