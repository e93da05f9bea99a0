/*
 * Wraps a native region-id set as a Window2D and keeps managed bookkeeping for wrappers handed out
 * from it: one slot per native region and a lazily built RegionInfoArray. Two OnDisposing
 * callbacks, created in init, let those wrappers report their own disposal so that the set drops
 * its reference to them. Values at or above NoDataVal mark cells without data. Serializing and
 * deserializing throw NotImplementedException in every streaming context. Disposing, explicit or
 * from a finalizer, calls ReleaseUnmanaged before the base cleanup.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using AnalysisCore = Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Object Encapsulating RegionIdSet
    /// </summary>
    [Serializable()]
    unsafe public partial class RegionIdSet : Window2D, IDisposable
    {
        private AnalysisCore.RegionIdSet* regionIDSet;
        /// <summary>
        /// Starts with one null entry per native region. RegionIdSet_ObjectDisposing resets an
        /// entry to null when the RegionIdMatrix2D stored in it reports its disposal.
        /// </summary>
        private ArrayList regions;
        private RegionInfoArray infoArray;

        #region Disposing Callback 
            OnDisposing disposingCallback;
            OnDisposing infoDisposingCallback;            
        #endregion
        
        private void RegionIdSet_ObjectDisposing(Object obj)
        {
            if (this.regionIDSet != null)
            {
                // Elements are compared by reference, so an equal but distinct object leaves the
                // list unchanged, and only the first slot holding this exact instance is cleared.
                // Nothing happens once the native set pointer is null.
                for (int i = 0; i < regions.Count; i++)
                    if (Object.ReferenceEquals(obj, (RegionIdMatrix2D)regions[i]))
                    {
                        regions[i] = null;
                        break;
                    }
            }
        }

        private void RegionIdSet_InfoObjectDisposing(Object obj)
        {
            if (this.regionIDSet != null && Object.ReferenceEquals(obj, this.infoArray))
                this.infoArray = null;
        }        
        private void init(AnalysisCore.RegionIdSet* A)
        {
            this.disposingCallback = new OnDisposing(this.RegionIdSet_ObjectDisposing);
            this.infoDisposingCallback = new OnDisposing(this.RegionIdSet_InfoObjectDisposing);
            // The native set is passed to the base as its window through a pointer cast.
            this.SetInternalWindow2D((AnalysisCore.Window2D*)A);
            this.infoArray = null;

            int i;
            // The list is sized from the native region count and filled with that many nulls, so 3
            // regions give [null, null, null]. A count of zero leaves it empty, and ArrayList
            // rejects a negative capacity with ArgumentOutOfRangeException.
            int numberRegions = NativeMethods.RegionIdSet_getNumberRegions(A);

            this.regions = new ArrayList(numberRegions);
            if (numberRegions > 0)
            {
                for (i = numberRegions; i > 0; --i)
                    this.regions.Add(null);
            }
        }
        #region Serialization
        /// <summary>
        /// Deserialization constructor.  Deserializing a RegionIdSet is not supported.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected RegionIdSet(SerializationInfo info, StreamingContext context)
            : base(null)
        {
            this.regionIDSet = null;
            // successful_init stays false and every branch throws, so the finally always disposes
            // the partly built base before the exception leaves the constructor.
            bool successful_init = false;
           
            try
            {
                if (context.State == StreamingContextStates.Other)
                {
                    throw new NotImplementedException("RegionIdSet To other Process");
                }
                else if (context.State == StreamingContextStates.CrossAppDomain)
                {
                    throw new NotImplementedException("RegionIdSet To other Process");
                }
                else
                {
                    throw new NotImplementedException("RegionIdSet To other Process");
                }
            }            
            finally
            {
                if (!successful_init)
                    base.Dispose(true);
            }            
        }        
        #endregion 

        /// <summary>
        /// Value Indicating No Data
        /// </summary>
        public static int NoDataVal { get { return 2147483640; } }
        /// <summary>
        /// Value Indicating No Data
        /// </summary>
        public int NoData { get { return 2147483640; } }
        /// <summary>
        /// Test if a val is no data
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsNoData(int val) { return val >= NoDataVal; }
        /// <summary>
        /// Tests if a vale result will fall in a valid region
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsDataValid(int val) { return val < NoDataVal; }
        /// <summary>
        /// The Array Of RegionIDInfo
        /// </summary>
        public RegionInfoArray RegionList
        {
            get
            {
                // Built on first read with the info callback and then reused. The callback sets
                // infoArray back to null when this same array reports its disposal, so the next
                // read builds a new one from the native region array.
                if (infoArray == null)
                    infoArray = new RegionInfoArray(NativeMethods.RegionIdSet_getRegionArray(regionIDSet), this.infoDisposingCallback);
                return this.infoArray;
            }
        }

        /// <summary>
        /// The GetObjectDataMethod to Serialize the RegionIdSet Object
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (context.State == StreamingContextStates.Other)
            {
                throw new NotImplementedException("RegionIdSet To other Process");
            }
            else if (context.State == StreamingContextStates.CrossAppDomain)
            {
                throw new NotImplementedException("RegionIdSet To other Process");                   
            }
            else
            {
                throw new NotImplementedException("RegionIdSet To other Process");                               
            }
        }
        #region Dispose Section
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool dispose)
        {
            // Both paths release the native set first; the finally runs the base cleanup with the
            // same flag even if the release throws.
            if (dispose)
            {
                try
                {
                    this.ReleaseUnmanaged();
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
                    this.ReleaseUnmanaged();
                    
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion

    }
}
