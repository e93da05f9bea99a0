/*
 * Computes per-region statistics over an int or double matrix through a native processor. Results
 * are exposed as summary properties on the processor and, one region at a time, through the Stats
 * indexer. The indexer hands out a single reused RegionStatsData wrapper and repoints it at the
 * requested native record on every access. A wrapper obtained earlier therefore shows whichever
 * index was read last. When that wrapper releases its internal object it invokes its callback, and
 * ObjectDisposing lets the processor drop its cached reference so the next indexer access builds a
 * fresh wrapper.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop {
    /// <summary>
    /// View over one native region-statistics record; it does not own the record, and it reads only
    /// RegionId from it.
    /// </summary>
    public unsafe class RegionStatsData : IDisposable {
        /// <summary>
        /// Pointer into the processor's native results; SetInternal replaces it on every indexer
        /// access, and it is set to null when the internal object is released.
        /// </summary>
        private Core.RegionStatsData* regionData = null;
        /// <summary>
        /// Owner callback that runs at most once, because it is set to null right after it is
        /// invoked.
        /// </summary>
        private OnDisposing onDisposing;
        private bool isDisposed;

        /// <summary>
        /// <para><see cref="RegionStatsData"/> will never be constructed by the programmers using 
        /// this library.</para>
        /// </summary>
        /// <param name="disp"><see cref="OnDisposing"/> delegate to communincate the disposal
        /// of this object allowing the processor to null the object reference too.</param>
        public RegionStatsData(OnDisposing disp) {
            // Starts with no record; the processor calls SetInternal before handing the wrapper
            // out.
            regionData = null;
            onDisposing = disp;
        }

        /// <summary>
        /// Stores the pointer as given, with no null or disposed check; a later RegionId read
        /// dereferences whatever was stored.
        /// </summary>
        public void SetInternal(Core.RegionStatsData* info) {
            regionData = info;
        }

        private void DisposeManagedObjects() {
            // Don't have any at the moment.
        }

        /// <summary>
        /// The pointer is cleared first, then the owner is told so it can drop its cached
        /// reference, and isDisposed is set last, which makes RegionId throw from then on.
        /// </summary>
        private void DisposeInternalObject() {
            this.regionData = null;
            if (this.onDisposing != null) {
                this.onDisposing(this);
                this.onDisposing = null;
            }
            this.isDisposed = true;
        }
        
        /// <summary>
		/// Unique Id for the returned region.
		/// </summary>
		/// <exception cref="ObjectDisposedException">RegionStatsData has already been disposed.</exception>
        public int RegionId {
            get {
                // Guards against reading a record after this wrapper has released it.
                if (this.isDisposed) {
                    throw new ObjectDisposedException("RegionStatsData has already been disposed.");
                }
                return regionData->m_regionId;
            }
        }
 
        /// <summary>
        /// Determines if this class is disposed of not. It is also an indication
        /// that the underlying statistics have been released and are no longer valid.
        /// </summary>
        public bool IsDisposed {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return this.isDisposed;
            }
        }

        /// <summary>
        /// The attribute lets corrupted-state exceptions raised inside this method be caught by
        /// handlers within it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // With true the managed objects are disposed first; both branches release the record
            // and fire the owner callback.
            if (disposing)
            {
                DisposeManagedObjects();
            }
            DisposeInternalObject();
        }

        /// <summary>
        /// Runs Dispose(bool) with true and suppresses finalization.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Calculate region statistics after and <see cref="RegionId"/> matrix has been calculated
    /// <para>This calculates them for a matrix, but can be used on histogram results</para>
    /// </summary>
    public unsafe partial class RegionStatsProcesser : IDisposable {
        /// <summary>
        /// Native processor that holds the statistics list built by the last Calculate; null marks
        /// this object as disposed for the guarded members.
        /// </summary>
        private Core.RegionStatsProcesser* data;
        /// <summary>
        /// Cached wrapper reused across indexer accesses; it is null until the first access and
        /// again after the wrapper reports its release.
        /// </summary>
        private RegionStatsData regionData = null;
        /// <summary>
        /// This is passed as a delegate to the <see cref="RegionStatsData"/>, so they can tell when
        /// they are disposed so this object can null the reference stored in <see cref="regionData"/>
        /// </summary>
        private OnDisposing disposingCallback;

        /// <summary>
        /// Reference comparison means only the currently cached wrapper can clear the cache; a
        /// different wrapper reporting later leaves the cached one in place.
        /// </summary>
        private void ObjectDisposing(object obj) {
            if (Object.ReferenceEquals(obj, regionData)) {
                regionData = null;
            }
        }

        /// <summary>
        /// Total number of elements in this region.
        /// </summary>
        public int Count {
            get {
                // The summary values come straight from native code with no disposed check or
                // error poll, and they reflect the last Calculate.
                return NativeApi.RegionStatsProcesser_get_Count(data);
            }
        }

        /// <summary>
        /// Average value of this region pixel values.
        /// </summary>
        public double Average {
            get {
                return NativeApi.RegionStatsProcesser_get_Average(data);
            }
        }

        /// <summary>
        /// Standard deviation of the underyling region nominal values.
        /// </summary>
        public double StdDev {
            get {
                return NativeApi.RegionStatsProcesser_get_StdDev(data);
            }
        }

        /// <summary>
        /// Maximum value in this region.
        /// </summary>
        public double Peak {
            get {
                return NativeApi.RegionStatsProcesser_get_Peak(data);
            }
        }

        /// <summary>
        /// Minimum value in this region.
        /// </summary>
        public double Valley {
            get {
                return NativeApi.RegionStatsProcesser_get_Valley(data);
            }
        }
        
        /// <summary>
        /// Access a the statistics for a particular region. The list of statistics 
        /// is constructed by <see cref="Calculate">Calculate(...)</see>
        /// <para>Note to extend the life of the statistics call Dispose on the returned
        /// <see cref="RegionStatsData"/>.</para>
        /// <para>Note this class usually holds a reference to the <see cref="RegionStatsData">
        /// RegionStatsData</see> so it does not constantly need to be reallocated </para>
        /// </summary>
        /// <param name="index">the index of the statistics to return</param>
        /// <returns><see cref="RegionStatsData">RegionStatsData</see> with 
        /// statistics results.</returns>
        [System.Runtime.CompilerServices.IndexerName("Stats")]
        public RegionStatsData this[int index] {
            get {
                if (data == null) {
                    throw new ObjectDisposedException("RegionStatsProcesser has already been disposed.");
                }
                // The bound is read from native code on each access. For example, with 3 stats,
                // indexes 0, 1 and 2 succeed, while -1 or 3 throws ArgumentOutOfRangeException.
                if (index >= 0 && index < NativeApi.RegionStatsProcesser_get_NumberStats(data)) {
                    // The wrapper is created lazily and then reused, so repeated indexing
                    // allocates nothing new.
                    if (regionData == null) {
                        regionData = new RegionStatsData(disposingCallback);
                        if (regionData == null) {
                            throw new OutOfMemoryException("Out of memoy in RegionStatsProcesser.");
                        }
                    }
                    // Repoints the shared wrapper: after this[2], a reference taken earlier from
                    // this[0] reads region 2's record.
                    regionData.SetInternal(NativeApi.RegionStatsProcesser_get_Stats(data, index));
                    return regionData;
                }
                throw new ArgumentOutOfRangeException("Index was out of range.  \t\t\t\t\t\t\t\t\t\t\t\t\t\t  Must be non-negative and less than \t\t\t\t\t\t\t\t\t\t\t\t\t\t  the size of the collection.", index.ToString(), "Specified argument was out of the \t\t\t\t\t\t\t\t\t\t\t\t\t\trange of valid values.");
            }
        }

        /// <summary>
        /// Gets the number region statistics constructed by <see cref="Calculate">Calculate(...)</see>
        /// </summary>
        /// <exception cref="ObjectDisposedException">RegionStatsProcesser has already been disposed.</exception>
        public int NumberStats {
            get {
                // Copied into a local so the null check and the native call use the same pointer
                // value.
                Core.RegionStatsProcesser* rgstat = data;
                if (rgstat == null) {
                    throw new ObjectDisposedException("RegionStatsProcesser has already been disposed.");
                }
                return NativeApi.RegionStatsProcesser_get_NumberStats(rgstat);
            }
        }

        /// <summary>
        /// Calculate a statistical summary for each region ID in the <see cref="RegionInfoArray">RegionInfoArray</see>
        /// for values in the supplied matrix. These can be accessed uaing the <see cref="RegionStatsProcesser.Stats">Stats(...)</see>
        /// method.
        /// </summary>
        /// <param name="matrix">The matrix of value to use the regional statistics.</param>
        /// <param name="region">The region matrix.</param>
        /// <param name="regionList">The mapping of <see cref="RegionInfo.RegionId">RegionInfo.RegionId</see></param>
        public void Calculate(IntWindow2D matrix, RegionIdSet regionSet) {
            // Disposal is detected by a null native pointer, and it is checked before the
            // arguments.
            if (data == null) {
                throw new ObjectDisposedException("RegionStatsProcesser has already been disposed.");
            }
            // A null set is rejected before any native call; matrix itself is not checked and
            // throws when GetInternalWin is called.
            if (regionSet == null) {
                throw new ArgumentNullException("region");
            }
            // The set reaches native code as a begin and end pair over its outer vector, so native
            // code walks the ids between them.
            NativeApi.RegionStatsProcesser_CalculateIntVecInt(this.data, matrix.GetInternalWin(), (regionSet.GetInternal()).OuterVectorBegin(), regionSet.GetInternal().OuterVectorEnd());
            if (NativeApi.RegionStatsProcesser_has_error(this.data)) {
                throw NativeUtil.CreateException(NativeApi.RegionStatsProcesser_get_error(this.data));
            }
        }
        
        /// <summary>
        /// Calculate a statistical summary for each region ID in the <see cref="RegionInfoArray">RegionInfoArray</see>
        /// for values in the supplied matrix. These can be accessed uaing the <see cref="RegionStatsProcesser.Stats">Stats(...)</see>
        /// method.
        /// </summary>
        /// <param name="matrix">The matrix of value to use the regional statistics.</param>
        /// <param name="region">The region matrix.</param>
        /// <param name="regionList">The mapping of <see cref="RegionInfo.RegionId">RegionInfo.RegionId</see></param>
        public void Calculate(IntWindow2D matrix, RegionIdMatrix2D region, RegionInfoArray regionList) {
            if (data == null) {
                throw new ObjectDisposedException("RegionStatsProcesser has already been cleaned up");
            }
            // Both region inputs are required and are checked separately, so the exception names
            // whichever one is missing.
            if (region == null) {
                throw new ArgumentNullException("region");
            }
            if (regionList == null) {
                throw new ArgumentNullException("regionList");
            }
            // The region matrix gives the region id of each cell, and regionList gives the ids to
            // summarise over the int values of matrix.
            NativeApi.RegionStatsProcesser_CalculateInt(this.data, matrix.GetInternalWin(), region.GetInternalMat(), regionList.GetInternal());
            if (NativeApi.RegionStatsProcesser_has_error(this.data)) {
                throw NativeUtil.CreateException(NativeApi.RegionStatsProcesser_get_error(this.data));
            }
        }
        
        /// <summary>
        /// Calculate a statistical summary for each region ID in the <see cref="RegionInfoArray">RegionInfoArray</see>
        /// for values in the supplied matrix. These can be accessed uaing the <see cref="RegionStatsProcesser.Stats">Stats(...)</see>
        /// method.
        /// </summary>
        /// <param name="matrix">The matrix of value to use the regional statistics.</param>
        /// <param name="region">The region matrix.</param>
        /// <param name="regionList">The mapping of <see cref="RegionInfo.RegionId">RegionInfo.RegionId</see></param>
        public void Calculate(DoubleWindow2D matrix, RegionIdSet regionSet) {
            if (data == null) {
                throw new ObjectDisposedException("RegionStatsProcesser has already been disposed.");
            }
            if (regionSet == null) {
                throw new ArgumentNullException("region");
            }
            // Double form of the set-based overload, with the same begin and end pairing.
            NativeApi.RegionStatsProcesser_CalculateDoubleVecInt(this.data, matrix.GetInternalWin(), (regionSet.GetInternal()).OuterVectorBegin(), regionSet.GetInternal().OuterVectorEnd());
            if (NativeApi.RegionStatsProcesser_has_error(this.data)) {
                throw NativeUtil.CreateException(NativeApi.RegionStatsProcesser_get_error(this.data));
            }
        }
        
        /// <summary>
        /// Calculate a statistical summary for each region ID in the <see cref="RegionInfoArray">RegionInfoArray</see>
        /// for values in the supplied matrix. These can be accessed uaing the <see cref="RegionStatsProcesser.Stats">Stats(...)</see>
        /// method.
        /// </summary>
        /// <param name="matrix">The matrix of value to use the regional statistics.</param>
        /// <param name="region">The region matrix.</param>
        /// <param name="regionList">The mapping of <see cref="RegionInfo.RegionId">RegionInfo.RegionId</see></param>
        public void Calculate(DoubleWindow2D matrix, RegionIdMatrix2D region, RegionInfoArray regionList) {
            if (data == null) {
                throw new ObjectDisposedException("RegionStatsProcesser has already been disposed.");
            }
            if (region == null) {
                throw new ArgumentNullException("region");
            }
            if (regionList == null) {
                throw new ArgumentNullException("regionList");
            }
            // Double form of the matrix-and-list overload; its results are read back through the
            // indexer and NumberStats, just as for the int form.
            NativeApi.RegionStatsProcesser_CalculateDouble(this.data, matrix.GetInternalWin(), region.GetInternalMat(), regionList.GetInternal());
            if (NativeApi.RegionStatsProcesser_has_error(this.data)) {
                throw NativeUtil.CreateException(NativeApi.RegionStatsProcesser_get_error(this.data));
            }
        }
        
        /// <summary>
        /// The attribute lets corrupted-state exceptions raised inside this method be caught by
        /// handlers within it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			// With true, the managed objects are disposed; with false, the internal native-side
			// object is released.
			if (disposing) {
				DisposeManagedObjects();
			} else {
                DisposeInternalObject();
			}
		}

        /// <summary>
        /// Runs the disposing branch with true and suppresses finalization.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
