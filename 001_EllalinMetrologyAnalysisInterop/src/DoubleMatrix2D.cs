/*
 * Wraps a native double matrix pointer on top of the DoubleWindow2D base and chooses how the
 * object is serialized. GetObjectData writes one of three shapes, chosen by the streaming context:
 * a shared-memory name with the axis unit managers, the bare native address for cross-AppDomain
 * transfer, or the full window contents written by the base SerializeData. Dispose releases the
 * matrix layer first and then always hands on to the base Dispose, which releases the window
 * layer.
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
    /// DoubleMatrix2D is a special type of DoubleWindow2D which object which can modify the raw data window
    /// </summary>
    [Serializable()]  
    public partial class DoubleMatrix2D : DoubleWindow2D
    {
        /// <summary>
        /// Unmanaged pointer to DoubleMatrx2D
        /// </summary>
        private unsafe ZMA.Core.DoubleMatrix2D* matrix = (ZMA.Core.DoubleMatrix2D*)0;

        /// <summary>
        /// Returns the unmanaged DoubleMatrix pointer
        /// </summary>
        /// <returns></returns>
        public unsafe ZMA.Core.DoubleMatrix2D* GetInternalMat()
        {
            // The field is read once into a local. A zero pointer means the matrix was never set
            // or has been released, so callers get ObjectDisposedException rather than a null
            // pointer.
            ZMA.Core.DoubleMatrix2D* ptr = matrix;
            if (ptr == null)
                throw new ObjectDisposedException("DoubleMatrix2D has already been diposed.");
            return ptr;
        }// GetInternalMat()



        /// <summary>
        /// Returns the maximum size of the matrix in bytes
        /// </summary>
        public unsafe UInt64 MaxAllocSize { get { return Module1.fro(matrix); } }

     



        #region Serialization


        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (null != info)
            {
                // Shared-memory matrices in the Other context are written by name only, with no
                // raw data. The unit getters throw ObjectDisposedException if the base window
                // pointer is already zero.
                if (IsSharedMemory && context.State == StreamingContextStates.Other)
                {
                    info.AddValue("SharedName", this.SharedName);
                    info.AddValue("XUnit", this.XUnitMngr);
                    info.AddValue("YUnit", this.YUnitMngr);
                    info.AddValue("ZUnit", this.ZUnitMngr);

                }
                else if (context.State == StreamingContextStates.CrossAppDomain)
                {
                    // Only the pointer value crosses the boundary, not the data, so the address
                    // means something only inside the same process.
                    IntPtr intPtr = new IntPtr(this.matrix);
                    info.AddValue("UnmanagedPTR", intPtr);
                }
                else
                {
                    // Any other context stores X0, Y0, Width, Height, RawData and the three unit
                    // managers through the base class.
                    SerializeData(info);
                }

            }

        }// GetObjectData()

        #endregion

        // IDisposable members

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally makes base.Dispose run and release the window layer even if the
                // matrix-level release throws.
                try
                {
                    gvt();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // When disposing is false, a different release call is used than on the true path,
                // and false is passed on to the base.
                try
                {
                    gvu();
                }
                finally
                {
                    base.Dispose(false);
                }

            }


        }// Dispose()
    }// DoubleMatrix2D
}
