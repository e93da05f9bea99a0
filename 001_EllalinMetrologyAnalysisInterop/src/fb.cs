using System;
using System.Runtime.InteropServices;

using ZMA = Ellalin.Metrology.Analysis;





namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// UnsafeMatRow is a wrapper to the matrix row data class FMatDataRow for integer matrices
    /// </summary>
    public class fb
    
    {
        private IntPtr data = (IntPtr)0;
		private IntPtr rows = (IntPtr)0;
		private int width = 0;
		private int height = 0;
		private int size = 0;


        public unsafe fb(ZMA.Core.fp* rawPtr)
        {
            data = Module1.eve(rawPtr);
			rows = Module1.evf(rawPtr);
			width = Module1.evh(rawPtr);
			height = Module1.evg(rawPtr);
			size = Module1.evi(rawPtr);
		}


        /// <summary>
        /// Returns the raw memory pointer to the start of the data for this row
        /// </summary>
        public unsafe Int32* RawMemoryPointer
        {
			get { return (Int32*)data.ToPointer(); }
		}

        /// <summary>
        /// Returns the raw pointer to the row pointers
        /// </summary>
        public unsafe Int32** RawRow
        {
			get { return (Int32**)rows.ToPointer(); }
		}

        /// <summary>
        /// Returns the raw memory pointer to the start of the data for this row
        /// </summary>
        public IntPtr RawPointer
        {
			get { return data; }
		}

        /// <summary>
        /// Returns the raw pointer to the row pointers
        /// </summary>
        public IntPtr RawRowPointer
        {
			get { return rows; }
		}

        /// <summary>
        /// Returns the height of this MatDataRow
        /// </summary>
        public int Height
        {
			get { return height; }
		}
		
        /// <summary>
        /// Returns the width of this MatDataRow
        /// </summary>
        public int Width
        {
			get { return width; }
		}

        /// <summary>
        /// Returns the size of this MatDataRow
        /// </summary>
        public int Size
        {
			get { return size; }
		}




        /// <summary>
        /// Tests for equality between this object and a given object
        /// </summary>
        /// <param name="obj">Another MatDataRow objec to test against</param>
        /// <returns></returns>
        [return:MarshalAs(UnmanagedType.U1)]
        public unsafe bool Equals(fb obj)
        {
            if (object.ReferenceEquals(obj, null))
				return false;
			
			return (data.ToPointer() == obj.data.ToPointer());
		}

        /// <summary>
        /// Tests for equality between this object and a given object
        /// </summary>
        /// <param name="obj">Another MatDataRow objec to test against</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Equals(Object obj)
        {
            if (Object.ReferenceEquals(obj, null) || !(obj is fb))
				return false;
			
			return (data.ToPointer() == ((fb)obj).data.ToPointer());
		}

    }
}
