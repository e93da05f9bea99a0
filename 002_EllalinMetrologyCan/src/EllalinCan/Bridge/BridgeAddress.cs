namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    using System;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Represents the Ellalin Can Bridge hardware MAC and/or IP addresses.
    /// </summary>
    public class BridgeAddress
    {
        private BridgeIPAddress ipAddress;
        private BridgeMacAddress macAddress;

        public BridgeAddress()
        {
            this.ipAddress = new BridgeIPAddress();
            this.macAddress = new BridgeMacAddress();
        }

        /// <summary>
        /// Creates a new BridgeAddress object with the specified IPAddress and BridgeMacAddress
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="macAddress"></param>
        public BridgeAddress(BridgeIPAddress ipAddress, BridgeMacAddress macAddress)
        {
            this.ipAddress = ipAddress;
            this.macAddress = macAddress;
        }

        /// <summary>
        /// Returns or sets the specified IPAddress. Setting it to null throws an ArgumentNullException.
        /// </summary>
        public BridgeIPAddress IPAddress
        {
            get { return this.ipAddress; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "[BridgeAddress.set_IpAddress] value cannot be null.");

                this.ipAddress = value;
            }
        }

        /// <summary>
        /// Returns or sets the specified BridgeMacAddress. Setting it to null throws an ArgumentNullException.
        /// </summary>
        public BridgeMacAddress MacAddress
        {
            get { return this.macAddress; }
            set 
            {
                if (value == null)
                    throw new ArgumentNullException("value", "[BridgeAddress.set_MacAddress] value cannot be null.");

                this.macAddress = value;
            }
        }

        /// <summary>
        /// Indicates if the BridgeAddress object contains meaningful information.
        /// </summary>
        /// <returns>A boolean value indicating if the BridgeAddress object is empty.</returns>
        public bool IsEmpty
        {
            get
            {
                return (this.IPAddress.IsEmpty && this.MacAddress.IsEmpty);
            }
        }

        public static BridgeAddress Parse(String s)
        {
            BridgeAddress btA = new BridgeAddress();

            Match ip = Regex.Match(s,
                @"(?<First>2[0-4]\d|25[0-5]|[01]?\d\d?)\." +
                @"(?<Second>2[0-4]\d|25[0-5]|[01]?\d\d?)\." +
                @"(?<Third>2[0-4]\d|25[0-5]|[01]?\d\d?)\." +
                @"(?<Fourth>2[0-4]\d|25[0-5]|[01]?\d\d?)",
                RegexOptions.Compiled);
            // regex: ipv4CaptureRegex from: http://regexlib.com/Search.aspx?k=ip%20address
            // CAPTURES the ipv4 string so that it maybe converted to IPAddess object
            
            Match mac = Regex.Match( s, @"(([0-9a-fA-F]){1,2}-){5}([0-9a-fA-F]{1,2})", RegexOptions.Compiled );

            if (ip.Captures.Count > 0 && mac.Captures.Count > 0)
            {
                btA.IPAddress = BridgeIPAddress.Parse(ip.Captures[0].ToString());
                btA.MacAddress = BridgeMacAddress.Parse(mac.Captures[0].ToString());
            }

            return btA;
        }

        /// <summary>
        /// Returns a string containing both the IP address, and MAC address.
        /// Format: "IP: {ip} MAC: {mac}"
        /// </summary>
        /// <returns>The formatted string.</returns>
        public override string ToString()
        {
            return string.Format(
                "IP: {0} MAC: {1}",
                this.IPAddress,
                this.MacAddress.ToString("X"));
        }

        public string ToString(string format)
        {
            return string.Format(
                "IP: {0} MAC: {1}",
                this.IPAddress.ToString(format),
                this.MacAddress.ToString(format));
        }

        /// <summary>
        /// Compare the IP addresses and MAC addresses.
        /// </summary>
        /// <param name="obj">The other object to compare.</param>
        /// <returns>Indicates if all apects of the BridgeAddress objects are the same.</returns>
        public override bool Equals(object obj)
        {
            if ( obj == null ) 
                return false;

            if (this.GetType() != obj.GetType()) 
                return false;

            BridgeAddress other = (BridgeAddress)obj;

            if (!Object.Equals(this.ipAddress, other.ipAddress))
                return false;

            if (!Object.Equals(this.macAddress, other.macAddress))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return this.ipAddress.GetHashCode() + this.macAddress.GetHashCode();
        }
    }
}
