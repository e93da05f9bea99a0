/*
 * Holds descriptive data for a CAN device: vendor, product, revision and order code, boot-up and
 * messaging capabilities, and PDO counts, each as a simple property. Granularity is the only
 * setter that validates its input. The two revision properties are read-only views that split
 * RevisionNumber into its upper and lower 16-bit halves. The class is tied to
 * DeviceInfoTypeConverter through its TypeConverter attribute.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ellalin.Metrology.Can.Configuration
{
    [TypeConverter(typeof(DeviceInfoTypeConverter))]
    public class DeviceInfo
    {
        /// <summary>
        /// Inclusive upper bound checked by the Granularity setter, so 64 is accepted and 65 is
        /// rejected.
        /// </summary>
        private const byte MaximumGranularity = 64;

        private string vendorName;
        private uint vendorNumber;
        private string productName;
        private uint productNumber;
        private uint revisionNumber;
        private string orderCode;
        private bool simpleBootUpMaster;
        private bool simpleBootUpSlave;
        private byte granularity;
        private bool dynamicChannelsSupported;
        private bool groupMessaging;
        private byte nrOfRXPDO;
        private byte nrOfTXPDO;
        private bool lssSupported;

        /// <summary>
        /// The three string fields start empty rather than null. All numbers start at zero and all
        /// flags at false.
        /// </summary>
        public DeviceInfo()
        {
            vendorName = String.Empty;
            productName = String.Empty;
            orderCode = String.Empty;
        }

        public string VendorName
        {
            get { return vendorName; }
            set { vendorName = value; }
        }

        [CLSCompliant(false)]
        public uint VendorNumber
        {
            get { return vendorNumber; }
            set { vendorNumber = value; }
        }

        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        [CLSCompliant(false)]
        public uint ProductNumber
        {
            get { return productNumber; }
            set { productNumber = value; }
        }

        [CLSCompliant(false)]
        public uint RevisionNumber
        {
            get { return revisionNumber; }
            set { revisionNumber = value; }
        }

        /// <summary>
        /// Upper 16 bits of RevisionNumber, shifted down. For example, 0x00030007 gives 3. The
        /// ushort cast keeps the value in 0–65535 before it widens to int.
        /// </summary>
        public int MajorRevisionNumber
        {
            get 
            {
                return (ushort)((RevisionNumber & 0xFFFF0000) >> 16);
            }
        }

        /// <summary>
        /// Lower 16 bits of RevisionNumber, so 0x00030007 gives 7.
        /// </summary>
        public int MinorRevisionNumber
        {
            get 
            {
                return (ushort)(RevisionNumber & 0x0000FFFF);
            }
        }

        public string OrderCode
        {
            get { return orderCode;}
            set { orderCode = value; }
        }

        public bool SimpleBootUpMaster
        {
            get { return simpleBootUpMaster; }
            set { simpleBootUpMaster = value; }
        }

        public bool SimpleBootUpSlave
        {
            get { return simpleBootUpSlave; }
            set { simpleBootUpSlave = value; }
        }

        public byte Granularity
        {
            get { return granularity; }
            set
            {
                // Values 65–255 throw ArgumentOutOfRangeException with the rejected value
                // attached, and the stored granularity stays unchanged. Values 0–64 are stored.
                if (value > MaximumGranularity)
                    throw new ArgumentOutOfRangeException("value", value, "Granularity is greater than " + MaximumGranularity + ".");
                granularity = value;
            }
        }

        public bool DynamicChannelsSupported
        {
            get { return dynamicChannelsSupported; }
            set { dynamicChannelsSupported = value; }
        }

        public bool GroupMessaging
        {
            get { return groupMessaging; }
            set { groupMessaging = value; }
        }

        /// <summary>
        /// Both PDO counts are stored as given, with no upper limit beyond the byte range.
        /// </summary>
        public byte NumberOfSupportedReceivePdos
        {
            get { return nrOfRXPDO; }
            set { nrOfRXPDO = value; }
        }

        public byte NumberOfSupportedTransmitPdos
        {
            get { return nrOfTXPDO; }
            set { nrOfTXPDO = value; }
        }

        public bool LssSupported
        {
            get { return lssSupported; }
            set { lssSupported = value; }
        }
    }
}
