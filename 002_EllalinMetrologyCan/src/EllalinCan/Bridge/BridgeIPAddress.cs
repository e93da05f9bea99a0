/*
 * Holds a four-byte bridge address. It can be built from bytes or parsed from dotted text in a
 * chosen number base, and formatted back as decimal or two-digit hex. Equality and hashing use the
 * four bytes, and IsEmpty tests for all zeros.
 */
using System;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    public class BridgeIPAddress : IFormattable
    {
        /// <summary>
        /// Always exactly four bytes, allocated by the parameterless constructor that every other
        /// constructor chains to.
        /// </summary>
        private byte[] address;

        public BridgeIPAddress()
        {
            address = new byte[4];
        }

        public BridgeIPAddress(byte ip1, byte ip2, byte ip3, byte ip4)
            : this()
        {
            address[0] = ip1;
            address[1] = ip2;
            address[2] = ip3;
            address[3] = ip4;
        }

        public BridgeIPAddress(byte[] address)
            : this()
        {
            // Fewer than four bytes throws ArgumentException. Only the first four are copied, so
            // any extra bytes are ignored.
            if (address.Length < 4)
                throw new ArgumentException("[BridgeIpAddress.ctor] specified address invalid", "address");
            System.Buffer.BlockCopy(address, 0, this.address, 0, 4);
        }
        
        public byte[] GetAddressBytes()
        {
            // Returns a copy so callers cannot change the stored address.
            byte[] tmp = new byte[4];
            address.CopyTo(tmp, 0);
            return tmp;
        }

        public static BridgeIPAddress Parse(string s)
        {
            return Parse(s, 10);
        }

        public static BridgeIPAddress Parse(string s, int fromBase)
        {
            string separator = @".";
            // The split is limited to four parts. "1.2.3.4.5" leaves "4.5" as the last part, which
            // then fails conversion, and text with fewer than four parts is rejected.
            string[] stringAddress = s.Split(separator.ToCharArray(), 4);

            if (stringAddress.Length != 4)
            {
                throw new FormatException("bad ip address format.");
            }

            byte[] byteAddress = new Byte[4];

            try
            {
                for (int i = 0; i < 4; ++i)
                {
                    // With base 16, "c0.a8.0.1" gives 192.168.0.1. Both a non-digit and a value
                    // above 255 are reported as FormatException.
                    byteAddress[i] = Convert.ToByte(stringAddress[i], fromBase);
                }
            }
            catch (FormatException ex)
            {
                throw new FormatException("bad ip address format.", ex);
            }
            catch (OverflowException ex)
            {
                throw new FormatException("bad ip address format.", ex);
            }

            return new BridgeIPAddress(byteAddress);

        }

        public override String ToString()
        {
            return this.ToString("");
        }

        public String ToString(String format)
        {
            return this.ToString(format, null);
        }

        public String ToString(String format, IFormatProvider formatProvider)
        {
            if (format == null || format.Length == 0)
                format = "G";
            if ( format.Equals("x")) {
                return String.Format("{0:x2}.{1:x2}.{2:x2}.{3:x2}", address[0], address[1], address[2], address[3]);
            } else if ( format.Equals("X")) {
                return String.Format("{0:X2}.{1:X2}.{2:X2}.{3:X2}", address[0], address[1], address[2], address[3]);
            } else {
                return String.Format("{0}.{1}.{2}.{3}", address[0].ToString(formatProvider),
                                                    address[1].ToString(formatProvider),
                                                    address[2].ToString(formatProvider),
                                                    address[3].ToString(formatProvider));
            }
        }

        /// <summary>
        /// Two addresses are equal when they have the same run-time type and all four bytes match.
        /// </summary>
        public override bool Equals(Object obj) {
            // Check for null values and compare run-time types.
            if (obj == null)
                return false;
            if (GetType() != obj.GetType())
                return false;

            BridgeIPAddress compareAddress = (BridgeIPAddress)obj;

            for (int index = 0; index < this.address.Length; ++index)
            {
                if (!this.address[index].Equals(compareAddress.address[index]))
                    return false;
            }

            return true;
        }

        public override int GetHashCode( ) {
            // Packs the four bytes into one Int32 in machine byte order, so equal addresses always
            // hash alike.
            return BitConverter.ToInt32(this.address, 0);
        }

        /// <summary>
        /// True only when all four bytes are zero, the same value a parameterless construction
        /// holds.
        /// </summary>
        public Boolean IsEmpty {
            get {
                BridgeIPAddress emptyAddress = new BridgeIPAddress();
                if (this.Equals(emptyAddress))
                    return true;
                return false;
            }
        }
    }
}
