/*
 * Wraps a native region-id matrix as an integer window and decides how it is serialized.
 * GetObjectData picks one of three forms from the streaming context. For a shared-memory matrix
 * going to another process it writes the shared name and units. For another app domain it writes
 * the raw native address. In every other case it writes a full copy of origin, size, raw cells and
 * units through SerializeData. Dispose releases the native matrix itself only on the finalizer
 * path, and an explicit dispose only calls the base.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using AnalysisCore = Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Object Encapsulating RegionIdMatrix2D
    /// </summary>
    [Serializable()]
    unsafe public partial class RegionIdMatrix2D : IntWindow2D
    {
        /// <summary>
        /// RegionIdCompareType
        /// </summary>
        public enum RegionIdCompareType
        {
            AndEqual = 1,
            Equal = 0
        };
        #region Data
            private AnalysisCore.RegionIdMatrix2D *regionMatrix;
            private OnDisposing onDisposing; 
        #endregion 

        /// <summary>
        /// Asked of the native matrix on every read; nothing is cached on the managed side.
        /// </summary>
        public ulong MaxAllocSize
        {
            get
            {
                return NativeMethods.RegionIdMatrix2D_getMaxRegionMatrixAllocSize(regionMatrix);
            }
        }

        /// <summary>
        /// The GetObjectDataMethod to Serialize the RegionIdMatrix2D Object
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {

                // A shared-memory matrix sent to another process writes no cell data, only its
                // shared name and units. A matrix that is not shared falls through to the full
                // copy in the same context.
                if (this.IsSharedMemory && context.State == StreamingContextStates.Other)
                {
                    info.AddValue("SharedName", this.SharedName);
                    info.AddValue("XUnit", this.XUnitMngr);
                    info.AddValue("YUnit", this.YUnitMngr);
                    info.AddValue("ZUnit", this.ZUnitMngr);
                }
                else if (context.State == StreamingContextStates.CrossAppDomain)
                {
                    // Only the native address is written, so both app domains refer to the same
                    // native matrix.
                    info.AddValue("UnmanagedPTR", new IntPtr(this.regionMatrix));
                }
                else
                    base.SerializeData(info);
            }
        }

        protected override void SerializeData(SerializationInfo info)
        {
            // The native window getters take the base Window2D pointer, hence the cast on each of
            // these four calls.
            info.AddValue("X0", NativeMethods.RegionIdMatrix2D_getX0((AnalysisCore.Window2D*)this.regionMatrix));
            info.AddValue("Y0", NativeMethods.RegionIdMatrix2D_getY0((AnalysisCore.Window2D*)this.regionMatrix));
            info.AddValue("Width", NativeMethods.RegionIdMatrix2D_getWidth((AnalysisCore.Window2D*)this.regionMatrix));
            info.AddValue("Height", NativeMethods.RegionIdMatrix2D_getHeight((AnalysisCore.Window2D*)this.regionMatrix));
            info.AddValue("RawData", this.Raw);
            info.AddValue("XUnit", this.XUnitMngr);
            info.AddValue("YUnit", this.YUnitMngr);
            info.AddValue("ZUnit", this.ZUnitMngr);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool dispose)
        {
            if (dispose)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // ReleaseUnmanaged runs only on the finalizer path; the finally makes sure the
                // base cleanup still runs if it throws.
                try
                {
                    this.ReleaseUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

    }
}
