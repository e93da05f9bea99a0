/*
 * Holds one CAN node's commissioning settings as plain get/set properties. The setters store any
 * value without checks. The class is tied to DeviceCommissioningTypeConverter through its
 * TypeConverter attribute.
 */
using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    [TypeConverter(typeof(DeviceCommissioningTypeConverter))]
    public class DeviceCommissioning
    {
        private byte nodeId;
        private string nodeName;
        private ushort baudRate;
        private uint netNumber;
        private string networkName;
        private bool canOpenManager;
        private uint serialNumber;

        /// <summary>
        /// Only the two strings are given a starting value, so they read as empty rather than null.
        /// The numeric and boolean fields keep their defaults of zero and false. The string setters
        /// accept null afterwards.
        /// </summary>
        public DeviceCommissioning()
        {
            nodeName = String.Empty;
            networkName = String.Empty;
        }

        public byte NodeId
        {
            get { return nodeId; }
            set { nodeId = value; }
        }

        public string NodeName
        {
            get { return nodeName; }
            set { nodeName = value; }
        }

        /// <summary>
        /// The unsigned ushort and uint types are not CLS-compliant, which is why these members
        /// carry CLSCompliant(false).
        /// </summary>
        [CLSCompliant(false)]
        public ushort BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        [CLSCompliant(false)]
        public uint NetNumber
        {
            get { return netNumber; }
            set { netNumber = value; }
        }

        public string NetworkName
        {
            get { return networkName; }
            set { networkName = value; }
        }

        public bool CanOpenManager
        {
            get { return canOpenManager; }
            set { canOpenManager = value; }
        }

        [CLSCompliant(false)]
        public uint SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }
    }
}
