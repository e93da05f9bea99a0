using System;
using System.Runtime.InteropServices;

using ZMA = Ellalin.Metrology.Analysis;




namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// UnsafeMatRow is a wrapper to the matrix row data class FMatDataRow for double matrices
    /// </summary>
    public class fa
    
    {
        private IntPtr data = (IntPtr)0;
		private IntPtr rows = (IntPtr)0;
		private int width = 0;
		private int height = 0;
		private int size = 0;


        public unsafe fa(ZMA.Core.fo* rawPtr)
        {
            data = Module1.euz(rawPtr);
			rows = Module1.eva(rawPtr);
			width = Module1.evc(rawPtr);
			height = Module1.evb(rawPtr);
			size = Module1.evd(rawPtr);
		}


        /// <summary>
        /// Returns the raw memory pointer to the start of the data for this row
        /// </summary>
        public unsafe double* RawMemoryPointer
        {
			get { return (double*)data.ToPointer(); }
		}

        /// <summary>
        /// Returns the raw pointer to the row pointers
        /// </summary>
        public unsafe double** RawRow
        {
			get { return (double**)rows.ToPointer(); }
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
        public unsafe bool Equals(fa obj)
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
        [return:MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Equals(Object obj)
        {
            if (Object.ReferenceEquals(obj, null))
				return false;
			
			fa other = obj as fa;
			if (Object.ReferenceEquals(other, null))
				return false;
			return (data.ToPointer() == other.data.ToPointer());
		}

    }
}
