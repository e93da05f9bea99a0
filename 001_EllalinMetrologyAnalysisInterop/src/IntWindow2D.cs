using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;


using ZMA = Ellalin.Metrology.Analysis;



namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// IntWindow2D acts as a window wrapper for raw data, it acts simply as a wrapper to a block of memory, which means this object is read-only. 
    /// </summary>
    [Serializable()]
    public partial class IntWindow2D :Window2D
    {
        private unsafe ZMA.Core.IntWindow2D* matWindow = (ZMA.Core.IntWindow2D*)0;
        bool owner = true;

        private UnitManager xUnitMan = null;
        private UnitManager yUnitMan = null;
        private UnitManager zUnitMan = null;

        #region Private


        protected unsafe void SetWindowInternal(ZMA.Core.IntWindow2D* sourceWindow)
        {
            this.SetWindowInternal(sourceWindow, true);
        }// SetWindowInternal()

        #endregion

        #region Protected

        /// <summary>
        /// Protected constructor for derived objects to use
        /// </summary>
        protected unsafe IntWindow2D() : base(null) { matWindow = (ZMA.Core.IntWindow2D*)0; owner = true; }

        #endregion


        #region Public


        public unsafe ZMA.Core.IntWindow2D* GetInternalWin()
        {
            ZMA.Core.IntWindow2D* ptr = matWindow;
            if (ptr == null)
                throw new System.ObjectDisposedException("IntWindow2D has already been cleaned up.");
            return ptr;
        }// GetInternalWin()



        /// <summary>
        /// Returns the UnitManager for the X axis.
        /// </summary>
        public unsafe UnitManager XUnitMngr
        {
            get
            {
                if (matWindow == null)
                    throw new System.ObjectDisposedException("IntWindow2D has already been cleaned up.");

                return xUnitMan;
            }
           
        }// XUnitMngr()

        /// <summary>
        /// Returns the UnitManager for the Y axis.
        /// </summary>
        public unsafe UnitManager YUnitMngr
        {
            get
            {
                if (matWindow == null)
                    throw new System.ObjectDisposedException("IntWindow2D has already been cleaned up.");

                return yUnitMan;
            }
        
        }// YUnitMngr()

        /// <summary>
        /// Returns the UnitManager for the Z axis.
        /// </summary>
        public unsafe UnitManager ZUnitMngr
        {
            get
            {
                if (matWindow == null)
                    throw new System.ObjectDisposedException("IntWindow2D has already been cleaned up.");

                return zUnitMan;
            }
           
        }// ZUnitMngr()
        #region IMetrologyNoData
        /// <summary>
        /// Static constant value defining no data
        /// </summary>
        public static Int32 NoDataVal { get { return Int32.MaxValue - 7; } }


        /// <summary>
        /// Static function for testing a value for no data. Returns true
        /// when a given value is set to no-data.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static Boolean IsNoDataVal(Int32 val) { return val >= Int32.MaxValue - 7; }

        /// <summary>
        /// Static function for testing a value for valid data. Returns true
        /// when a given value is NOT set to no-data!
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static Boolean IsValidDataVal(Int32 val) { return val < Int32.MaxValue - 7; }


        /// <summary>
        /// Returns the no-data value for this window object.
        /// </summary>
        /// <returns></returns>
        public Int32 NoData { get { return NoDataVal; } }

        /// <summary>
        /// Member function for testing a given value againts the no-data val of this object.
        /// Returns tru when the value is set to no-data
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsNoData(Int32 val) { return IsNoDataVal(val); }


        /// <summary>
        /// Member function for testing a given value againts the no-data val of this object.
        /// Returns true when the value is a valid data value.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsDataValid(Int32 val) { return IsValidDataVal(val); }

        #endregion

        #region Serialization

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (null != info)
            {
                if (context.State == StreamingContextStates.CrossAppDomain)
                {
                    IntPtr intPtr = new IntPtr(this.matWindow);
                    info.AddValue("UnmanagedPTR", intPtr);
                }
                else
                {
                    SerializeData(info);
                }

            }

        }// GetObjectData()

        protected virtual unsafe void SerializeData(SerializationInfo info)
        {
            // In here we must save all members
            info.AddValue("X0", Module1.dox((ZMA.Core.Window2D*)matWindow));
            info.AddValue("Y0", Module1.dow((ZMA.Core.Window2D*)matWindow));
            info.AddValue("Width", Module1.dpb((ZMA.Core.Window2D*)matWindow));
            info.AddValue("Height", Module1.dpa((ZMA.Core.Window2D*)matWindow));
            info.AddValue("RawData", this.Raw);
            if (matWindow == null)
                throw new ObjectDisposedException("IntWindow2D has already been cleaned up.");

            UnitManager xum = this.xUnitMan;
            info.AddValue("XUnit", xum);
            if (matWindow == null)
                throw new ObjectDisposedException("IntWindow2D has already been cleaned up.");

            UnitManager yum = this.yUnitMan;
            info.AddValue("YUnit", yum);
            if (matWindow == null)
                throw new ObjectDisposedException("IntWindow2D has already been cleaned up.");

            UnitManager zum = this.zUnitMan;
            info.AddValue("ZUnit", zum);
        }// SerializeData()

        #endregion

        // IDisposable members
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.FinalRelease();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    this.FinalRelease();

                }
                finally
                {
                    base.Dispose(false);

                }
            }
        }// Dispose()

        private void FinalRelease(){
			this.gvw();
		}
        #endregion
    }// IntWindow2D
}
