/*
 * Wraps a native integer matrix pointer on top of the IntWindow2D base and chooses how the object
 * is serialized. GetObjectData picks one of three shapes from the streaming context: a
 * shared-memory name with the axis unit managers, the raw native address for cross-AppDomain
 * transfer, or the full window contents from the base SerializeData. Dispose frees the matrix
 * layer first and always continues into the base Dispose, so the window layer is released
 * afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;


using ZMA = Ellalin.Metrology.Analysis;


namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// IntMatrix2D is a special type of IntWindow2D which object which can modify the raw data window
    /// </summary>
    [Serializable()]  
    public partial class IntMatrix2D : IntWindow2D
    {
        /// <summary>
        /// Unmanaged pointer to IntMatrx2D
        /// </summary>
        private unsafe ZMA.Core.IntMatrix2D* matrix = (ZMA.Core.IntMatrix2D*)0;

        /// <summary>
        /// Returns the unmanaged IntMatrix2D pointer
        /// </summary>
        /// <returns></returns>
        public unsafe ZMA.Core.IntMatrix2D* GetInternalMat()
        {
            // The field is copied to a local before the check. A zero pointer means the native
            // matrix is absent or already released, and callers then get ObjectDisposedException.
            ZMA.Core.IntMatrix2D* ptr = matrix;
            if (ptr == null)
                throw new ObjectDisposedException("IntMatrix2D has already been cleaned up.");
            return ptr;
        }// GetInternalMat()



        /// <summary>
        /// Returns the maximum size of the matrix in bytes
        /// </summary>
        public unsafe UInt64 MaxAllocSize { get { return Module1.ext(matrix); } }


        #region Serialization


        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (null != info)
            {
                // A shared-memory matrix in the Other context serializes only its shared name and
                // its units. The unit getters throw ObjectDisposedException once the base window
                // pointer is zero.
                if (IsSharedMemory && context.State == StreamingContextStates.Other)
                {
                    info.AddValue("SharedName", this.SharedName);
                    info.AddValue("XUnit", this.XUnitMngr);
                    info.AddValue("YUnit", this.YUnitMngr);
                    info.AddValue("ZUnit", this.ZUnitMngr);

                }
                else if (context.State == StreamingContextStates.CrossAppDomain)
                {
                    // Only the pointer value is stored, so the receiver must be in the same
                    // process for the address to be usable.
                    IntPtr intPtr = new IntPtr(this.matrix);
                    info.AddValue("UnmanagedPTR", intPtr);
                }
                else
                {
                    // The call explicitly targets the base, which writes X0, Y0, Width, Height,
                    // RawData and the three unit managers.
                    base.SerializeData(info);
                }

            }

        }// GetObjectData()

        #endregion

        #region IDisposable Overrides


        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally makes sure the base window release still happens if the matrix-level
                // release throws.
                try
                {
                    gvx();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // The false branch uses its own release call and passes false on to the base.
                try
                {
                    gvy();
                }
                finally
                {
                    base.Dispose(false);
                }

            }


        }// Dispose()

        #endregion


    }// IntMatrix2D
}
