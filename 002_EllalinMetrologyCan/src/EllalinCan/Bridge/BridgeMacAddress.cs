/*
 * Holds a six-byte bridge MAC address and converts it to and from dash-separated text. The bytes
 * live in a private six-byte array that the constructors copy into, and GetAddressBytes hands out
 * a copy, so outside code cannot change the array. Parse turns text into bytes, and ToString
 * writes them back as hex or decimal. Equals, GetHashCode and IsEmpty all work from the same six
 * bytes.
 */
using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Mac Address class.
    /// </summary>
    public class BridgeMacAddress : IFormattable
    {
        /// <summary>
        /// Always six bytes long, because every other constructor chains to the default constructor
        /// that creates it.
        /// </summary>
        private byte[] address;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BridgeMacAddress()
        {
            address = new byte[6];
        }

        /// <summary>
        /// Constructor that specifies the mac address.
        /// </summary>
        public BridgeMacAddress(byte mac1, 
                                byte mac2,
                                byte mac3,
                                byte mac4,
                                byte mac5,
                                byte mac6) : this()
        {
            address[0] = mac1;
            address[1] = mac2;
            address[2] = mac3;
            address[3] = mac4;
            address[4] = mac5;
            address[5] = mac6;
        }

        /// <summary>
        /// Constructor that specifies an array of bytes that represent the mac address.
        /// </summary>
        public BridgeMacAddress(byte[] address) : this()
        {
            // Arrays longer than six bytes are accepted, and only their first six bytes are
            // copied.
            if (address.Length < 6)
            {
                throw new ArgumentException("[BridgeMacAddress.set_Address] specified address invalid", "address");
            }

            System.Buffer.BlockCopy(address, 0, this.address, 0, 6);
        }

        /// <summary>
        /// Returns an array of bytes that represent the address.
        /// </summary>
        public byte[] GetAddressBytes()
        {
            byte[] addr = new byte[6];
            address.CopyTo(addr, 0);

            return addr;
        }

        /// <summary>
        /// Parse string to mac address.
        /// </summary>
        public static BridgeMacAddress Parse(string s)
        {
            return Parse(s, 16);
        }

        /// <summary>
        /// Parse string to mac address.
        /// </summary>
        public static BridgeMacAddress Parse(string s, int fromBase)
        {
            string delimStr = "-";
            // With a limit of 6, any extra dashes stay inside the last part. So "1-2-3-4-5-6-7"
            // gives a sixth part "6-7", which fails conversion and ends as a FormatException. Text
            // with fewer than five dashes fails the count check instead.
            string[] octets = s.Split(delimStr.ToCharArray(), 6);
            if (octets.Length != 6)
            {
                throw new FormatException("bad mac address format.");
            }

            byte[] mac = new byte[6];
            try
            {
                for (int i = 0; i < 6; ++i)
                {
                    // With base 16, "0A-1B-2C-3D-4E-5F" gives the bytes 10, 27, 44, 61, 78 and 95.
                    // A part above FF overflows a byte and is reported as a FormatException, the
                    // same as any other bad part.
                    mac[i] = Convert.ToByte(octets[i], fromBase);
                }
            }
            catch (FormatException ex)
            {
                throw new FormatException("bad mac address format.", ex);
            }
            catch (OverflowException ex)
            {
                throw new FormatException("bad mac address format.", ex);
            }

            return new BridgeMacAddress(mac);
        }

        /// <summary>
        /// Override ToString method.
        /// </summary>
        public override string ToString()
        {
            return ToString(string.Empty, null);
        }

        /// <summary>
        /// Returns a mac address in the specified format.
        /// </summary>
        public string ToString(string format)
        {
            return this.ToString(format, null);
        }

        /// <summary>
        /// Returns a mac address in the specified format.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // A null or empty format becomes "G". That value, like every format other than exactly
            // "x" or "X", takes the decimal path at the end.
            if (format == null || format.Length == 0)
            {
                format = "G";
            }

            if (format.Equals("x"))
            {
                // Lower-case hex with two digits per byte, so the bytes 10 and 255 print as "0a"
                // and "ff".
                return String.Format("{0:x2}-{1:x2}-{2:x2}-{3:x2}-{4:x2}-{5:x2}", 
                    address[0],
                    address[1],
                    address[2],
                    address[3],
                    address[4],
                    address[5]);
            }
            else if (format.Equals("X"))
            {
                return String.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}",
                    address[0],
                    address[1],
                    address[2],
                    address[3],
                    address[4],
                    address[5]);
            }

            // Decimal with no padding, so the address from the Parse example prints as
            // "10-27-44-61-78-95".
            return String.Format("{0}-{1}-{2}-{3}-{4}-{5}",
                   address[0].ToString(formatProvider),
                   address[1].ToString(formatProvider),
                   address[2].ToString(formatProvider),
                   address[3].ToString(formatProvider),
                   address[4].ToString(formatProvider),
                   address[5].ToString(formatProvider));
        }

        /// <summary>
        /// Equals method.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The types must match exactly, so an instance of a derived class never equals a base
            // instance, even with the same bytes.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            BridgeMacAddress comp = (BridgeMacAddress)obj;
            for (int i = 0; i < address.Length; ++i)
            {
                if (!address[i].Equals(comp.address[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            unchecked
            {
                for (int i = 0; i < address.Length; ++i)
                {
                    // Starting from 17, each byte is folded in order as hash * 31 + byte.
                    // Unchecked lets the value wrap rather than throw in a checked build. Equal
                    // addresses always hash alike because Equals compares these same bytes.
                    hash = hash * 31 + address[i];
                }
            }
            return hash;
        }

        /// <summary>
        /// Is the address empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // A new address holds six zero bytes, so this is true only when every byte is
                // zero.
                BridgeMacAddress emptyAddress = new BridgeMacAddress();
                if (this.Equals(emptyAddress))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
