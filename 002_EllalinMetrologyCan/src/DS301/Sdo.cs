using System;

namespace Ellalin.Metrology.Can.DS301
{
	/// <summary>
	/// Provides a description of a generic SDO.
	/// </summary>
	public class Sdo
	{
		/// <param name="nodeId"> 
		/// Identifying number of the node, in the range of [0,127].
		/// </param>
		/// <param name="index"> 
		/// Index address within the device's object dictionary, 
		/// in the range of [0000,FFFF] hexadecimal notation.
		/// </param>
		/// <param name="subIndex"> 
		/// Sub-index address within the device's object dictionary. 
		/// in the range of [00,FF] hexadecimal notation.
		/// </param>
		[CLSCompliant(false)]
		public Sdo(byte nodeId, ushort index, byte subIndex)
		{
			this.nodeId = nodeId;
			this.index = index;
			this.subIndex = subIndex;
		}

		[CLSCompliant(false)]
		public Sdo(byte nodeId, ushort index, byte subIndex, byte[] data)
			: this(nodeId, index, subIndex)
		{
			this.Data = data;
		}

		[CLSCompliant(false)]
		public Sdo(byte nodeId, ushort index, byte subIndex, int bufferSize)
			: this(nodeId, index, subIndex)
		{
			this.BufferSize = bufferSize;
		}

		public byte[] GetDataBytes()
		{
			return buffer;
		}

		public override string ToString()
		{
			return string.Format("NodeID: {0} Index: {1} Sub: {2} BufferSize: {3}",NodeId, Index, SubIndex, BufferSize);
		}

		public string ToString(string format)
		{
			return string.Format("NodeID: {0} Index: {1} Sub: {2} BufferSize: {3}", NodeId.ToString(format), Index.ToString(format), SubIndex.ToString(format), BufferSize.ToString(format));
		}

        public byte NodeId
        {
            get { return nodeId; }
            set { nodeId = value; }
        }

        [CLSCompliant(false)]
        public uint Index
        {
            get { return index;}
            set { index = value;}
        }

        [CLSCompliant(false)]
        public uint SubIndex
        {
            get { return subIndex;}
            set {subIndex = value;}
        }

        public int BufferSize
        {
            get
            {
                if (buffer == null)
                {
                    return 0;
                }
                return buffer.Length;
            }
            set 
            {
                if (value < 0)
                {
                    value = 0;
                }

                if (buffer == null)
                {
                    buffer = new byte[value];
                }

                if (buffer.Length != value)
                {
                    buffer = new byte[value];
                }
            }
        }

        public SdoResult Result
        {
            get { return result; }
            set { result = value; }
        }

        public byte[] Data
        {
            get { return buffer; }
            set { buffer = value; }
        }

        private byte nodeId;
        private uint index;
        private uint subIndex;
        private byte[] buffer;
        private SdoResult result;
    }
}
