/*
 * Wraps a native segmenter, a region finder set up with cut points and holding a list of region
 * numbers that can be read, replaced or removed by index. Every member checks the native pointer,
 * throws ObjectDisposedException once it is null, and otherwise calls through NativeMethods.
 * Setting the matrix, from either a double or an integer window, is followed by a read of the
 * native finder's exception state. When that state is set, it is turned into a managed exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Interop;
using AnalysisCore = Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop
{
    public class Segmenter : RegionFinder 
    {
        unsafe protected AnalysisCore.Segmenter * finder;
 
        unsafe public void SetCutPoints(DoubleArray points)
        {
            if (finder == null)					
                throw new ObjectDisposedException ("Segmenter has already been cleaned up.");
            // The managed array is converted to the native array type before the call. A null
            // points throws NullReferenceException at points.GetInternal().
            NativeMethods.Segmenter_setCutPoints(finder, NativeMethods.ToNativeArray(points.GetInternal()));
        }
        unsafe public int NumberCutPoints 
        {
            get 
            {
                AnalysisCore.Segmenter* internalFinder = this.finder;
                if (internalFinder == null)					
                    throw new ObjectDisposedException("Segmenter has already been cleaned up.");
                return NativeMethods.Segmenter_getNumberCutPoints(internalFinder); 
            }
        }

        /// <summary>
        /// Returns a value at a region index
        /// </summary>
        [IndexerName("RegionNumber")]
        unsafe public int this[int index] 
        { 
            // IndexerName exposes this indexer as RegionNumber to other .NET languages. The index
            // goes to the native side unchecked, so its range is whatever the native segmenter
            // accepts.
            get 
            {
                AnalysisCore.Segmenter* internalFinder = this.finder;
                if (internalFinder == null)					
                    throw new ObjectDisposedException ("Segmenter has already been cleaned up");

                return NativeMethods.Segmenter_getRegionNumber(internalFinder, index); 
            }
            set
            {
                AnalysisCore.Segmenter* internalFinder = this.finder;
                if (internalFinder == null)	
                    throw new ObjectDisposedException ("Segmenter has already been cleaned up");
                NativeMethods.Segmenter_setRegionNumber(internalFinder, index, value);
            }
        }
        /// <summary>
        /// Deletes the region number at index from the native list; the managed side keeps no copy
        /// to update.
        /// </summary>
        public unsafe void RemoveRegion(int index)
        {
            AnalysisCore.Segmenter* internalFinder = this.finder;
            if (internalFinder == null)
                throw new ObjectDisposedException("Segmenter has already been cleaned up");
            NativeMethods.Segmenter_deleteRegionNumber(internalFinder, index);
        }

        unsafe public void SetMatrix(DoubleWindow2D mat) 
        {
            if (finder == null)					
                throw new ObjectDisposedException ("Segmenter has already been cleaned up");
            if (mat == null)
                throw new ArgumentNullException("IntWindow2D is a null reference.");

            NativeMethods.RegionFinder_setMatrix(finder, NativeMethods.ToWindow2D(mat.GetInternalWin())); 	
            // The exception state is fetched through the base RegionFinder pointer, and it is read
            // again for CreateFinderException rather than stored.
            if (NativeMethods.IsFinderException(NativeMethods.RegionFinder_getFinderExceptionState((AnalysisCore.RegionFinder*)finder)))
                throw NativeMethods.CreateFinderException(NativeMethods.RegionFinder_getFinderExceptionState((AnalysisCore.RegionFinder*)finder));
        }

        unsafe public void SetMatrix(IntWindow2D mat)
        {
            if (finder == null)
                throw new ObjectDisposedException("Segmenter has already been cleaned up");
            if (mat == null)
                throw new ArgumentNullException("IntWindow2D is a null reference.");

            NativeMethods.RegionFinder_setMatrix(finder, NativeMethods.ToWindow2D(mat.GetInternalWin()));
            if (NativeMethods.IsFinderException(NativeMethods.RegionFinder_getFinderExceptionState((AnalysisCore.RegionFinder*)finder)))
                throw NativeMethods.CreateFinderException(NativeMethods.RegionFinder_getFinderExceptionState((AnalysisCore.RegionFinder*)finder));
        }

        /// <summary>
        /// Returns the native pointer for other interop calls after the disposed check.
        /// </summary>
        unsafe public AnalysisCore.Segmenter* GetInternalSegmenter() 
        {
            AnalysisCore.Segmenter* internalFinder = this.finder;
            if (internalFinder == null)
                throw new ObjectDisposedException("Segmenter has already been cleaned up.");
            return internalFinder;
        }

        #region Dispose Section
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool dispose)
        {
            // An explicit dispose only runs the base cleanup inside a finally after an empty try,
            // while finalization calls the base directly; this override frees nothing of its own.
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
                base.Dispose(false);
        }
        #endregion
    }
}
