using System;
using System.Linq;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// This class provides a strong C# wrapper around the DS301 Process Data
    /// Object (PDO) communication message type that allows Field processes to
    /// transfer data.
    /// </summary>
    public class Pdo : IFormattable
    {
        /// <summary>
        /// Max BYTE size allowed for all PDO built against this DS301 class.  Note that 
        /// the CANOpen spec allows an optional feature, "bit mapping" which can drop
        /// the required data bytes to 4.  This isn't implemented correctly in the EllalinCANOpenMaster
        /// driver, but if it becomes available, MaxPdoDataSizeInBits =32, etc can be used.  It's possible
        /// that both will work with this class.
        /// </summary>
        public const int MaxPdoDataSizeInBytes = 8;

        /// <summary>
        /// Max BIT size allowed for all PDO built against this DS301 class.  
        /// </summary>
        public const int MaxPdoDataSizeInBits  = 64;


        private CobId cobid;                // The PDO COB-ID (11 bit size)
        private byte[] data;                // The PDO data buffer (8 bytes)
        private byte size;                  // The number of bytes actually contained in the data array... up to 
                                            // a maximum of MaxPdoDataSizeInBytes

        /// <summary>
        /// Disable the default constructor for this class.
        /// </summary>
        private Pdo()
        {
            // Do nothing.
        }

        /// <summary>
        /// Constructs a PDO using the parsed data from the DS-301 spec.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="functionCode"></param>
        /// <param name="size"></param>
        public Pdo(byte nodeId, byte functionCode, byte size )
            : this() // Disable the default constructor
        {
            if (size < 0 || size > 8)
                throw new ArgumentOutOfRangeException("size", size, "[PDO.new] data size invalid.");

            if (nodeId > 127)
                throw new ArgumentOutOfRangeException("node id", nodeId, "[PDO.new] node id invalid");

            this.cobid = new CobId(nodeId, functionCode);
            this.size = size;
            this.data = new byte[size];
        }

        /// <summary>
        /// Constructs a PDO using the parsed data from the DS-301 spec.  This constructor
        /// sets the PDO size to 0, which is helpful for sending "RTR" or other empty
        /// PDO types.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="functionCode"></param>
        public Pdo(byte nodeId, byte functionCode)
            : this(nodeId, functionCode, 0)
        {

        }

        /// <summary>
        /// Constructs a PDO using the node id and function code of the given
        /// COB-ID and the given data size.
        /// </summary>
        /// <param name="cobId"></param>
        /// <param name="size"></param>
        public Pdo(CobId cobId, byte size)
            : this(cobId.NodeId, cobId.FunctionCode, size )
        {

        }

        /// <summary>
        /// Constructs a PDO using the node id and function code of the given
        /// COB-ID.  This constructor sets the PDO size to 0, which 
        /// is useful for sending "RTR" or other empty PDO types.
        /// </summary>
        /// <param name="cobId"></param>
        public Pdo(CobId cobId)
            : this(cobId.NodeId, cobId.FunctionCode, 0)
        {

        }

        /// <summary>
        /// Constructs a PDO using the raw cob id value.
        /// </summary>
        /// <param name="cobId"></param>
        [CLSCompliant(false)]
        public Pdo(UInt32 cobId)
            : this() // Disable the default constructor
        {
            this.cobid = new CobId(cobId);
            this.data = new byte[this.size];
        }

        /// <summary>
        /// Constructs a PDO using the raw cob id value and the given data size.
        /// </summary>
        /// <param name="cobId"></param>
        /// <param name="size"></param>
        [CLSCompliant(false)]
        public Pdo(UInt32 cobId, byte size)
            : this() // Disable the default constructor
        {
            if (size < 0 || size > 8)
                throw new ArgumentOutOfRangeException("size", size, "[PDO.PDO] invalid data size.");

            this.cobid = new CobId(cobId);
            this.size = size;
            this.data = new byte[size];
        }

        /// <summary>
        /// Sets the PDO COB-ID.
        /// </summary>
        /// <param name="cobId"></param>
        public void SetCobId(CobId cobId)
        {
            this.cobid = cobId;
        }

        /// <summary>
        /// Retrieves a raw byte representation of the PDO data contained in this
        /// PDO object.
        /// 
        /// This method doesn't use "Bit Mapping" as defined in the DS-301 spec, but
        /// simply passes the buffer up to the Data property.
        /// </summary>
        /// <returns></returns>
        public byte[] GetDataBytes() 
        {
            return this.Data;
        }

        /// <summary>
        /// Produces a string representation of this object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.ToString(string.Empty, null);
        }

        /// <summary>
        /// Produces a string representation of this object using the given format.
        /// </summary>
        /// <returns></returns>
        public string ToString(string format)
        {
            return this.ToString(format, null);
        }

        /// <summary>
        /// Implements IFormattable.
        /// </summary>
        /// <returns></returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            byte[] buffer = new byte[MaxPdoDataSizeInBytes];
            Buffer.BlockCopy(this.data, 0, buffer, 0, this.size);

            if (!String.IsNullOrEmpty(format) && format.Equals("x"))
            {
                return string.Format("PDO - NodeID: {0:x} Func: {1:x} CobID: {2:x} Data: {3:x2}-{4:x2}-{5:x2}-{6:x2}-{7:x2}-{8:x2}-{9:x2}-{10:x2}",
                                    this.cobid.NodeId, this.cobid.FunctionCode, this.cobid.Id,
                                    buffer[0],
                                    buffer[1], buffer[2], buffer[3], buffer[4],
                                    buffer[5], buffer[6], buffer[7]);
            }
            else if (!String.IsNullOrEmpty(format) && format.Equals("X"))
            {
                return string.Format("PDO - NodeID: {0:X} Func: {1:X} CobID: {2:X} Data: {3:X2}-{4:X2}-{5:X2}-{6:X2}-{7:X2}-{8:X2}-{9:X2}-{10:X2}",
                                    this.cobid.NodeId, this.cobid.FunctionCode, this.cobid.Id,
                                    buffer[0],
                                    buffer[1], buffer[2], buffer[3], buffer[4],
                                    buffer[5], buffer[6], buffer[7]);
            }
            else
            {

                return string.Format("PDO - NodeID: {0} Func: {1} CobID: {2} Data: {3}-{4}-{5}-{6}-{7}-{8}-{9}-{10}",
                                    this.cobid.NodeId, this.cobid.FunctionCode, this.cobid.Id,
                                    buffer[0].ToString(formatProvider),
                                    buffer[1].ToString(formatProvider), buffer[2].ToString(formatProvider), buffer[3].ToString(formatProvider), buffer[4].ToString(formatProvider),
                                    buffer[5].ToString(formatProvider), buffer[6].ToString(formatProvider), buffer[7].ToString(formatProvider));
            }
        }

        /// <summary>
        /// Retrieves the PDO COB-ID.
        /// </summary>
        public CobId CobId { get { return this.cobid; } }

        /// <summary>
        /// Gets or sets the PDO data buffer.  At most MaxPdoDataSizeInBytes bytes
        /// are allowed.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return this.data;
            }

            set
            {
                if (value.Length > MaxPdoDataSizeInBytes)
                    throw new ArgumentException("[PDO.set_Data] invalid array length");
                this.data = null;

                this.data = value;

                // Make sure we record the size of the array we just assigned.
                this.size = Convert.ToByte(value.Length);
            }
        }

        /// <summary>
        /// Gets or sets the size of the data buffer.
        /// </summary>
        public byte Size
        {
            get
            {
                return this.size;
            }

            set
            {
                if (value < 0 || value > 8)
                    throw new ArgumentOutOfRangeException("size", value, "[PDO.set_Size] invalid data size.");

                if (this.data == null || this.data.Length < value)
                    Array.Resize(ref this.data, value);

                this.size = value;
            }
        }
    }
}
