/*
 * Wraps a native connected-region finder. The caller hands it a double or integer window as the
 * matrix to search and chooses, through RegionType, whether it looks for regions of data or of
 * no-data cells. Each member first checks the native pointer, throws ObjectDisposedException once
 * it is null, and otherwise forwards to NativeMethods. After a matrix is set, the native finder's
 * exception state is read back and turned into a managed exception, so a failure is reported from
 * SetMatrix itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Interop;
using AnalysisCore = Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop
{
    public class RegionFinderConnected : RegionFinder
    {
        /// <summary>
        /// RegionType converts these values to and from the core enum by their underlying number,
        /// so changing a number here changes which core value it selects.
        /// </summary>
        public enum RegionTypeType
        {
            Data = 0,
            NoData = 1
        };

        unsafe protected AnalysisCore.RegionFinderConnected* finder;

        unsafe public void SetMatrix(DoubleWindow2D matrix)
        {
            if (finder == null)
                throw new ObjectDisposedException("RegionFinderConnected has already been disposed.");
            if (matrix == null)
                throw new ArgumentNullException("IntWindow2D is a null reference.");

            // After the window is handed to the native finder, its exception state is checked;
            // when IsFinderException reports it set, the state is read a second time and given to
            // CreateFinderException, which builds the exception that is thrown.
            NativeMethods.RegionFinder_setMatrix(finder, NativeMethods.ToWindow2D(matrix.GetInternalWin()));
            if (NativeMethods.IsFinderException(NativeMethods.RegionFinder_getFinderExceptionState((AnalysisCore.RegionFinder*)finder)))
                throw NativeMethods.CreateFinderException(NativeMethods.RegionFinder_getFinderExceptionState((AnalysisCore.RegionFinder*)finder));
        }
        
        unsafe public void SetMatrix(IntWindow2D matrix)
        {
            if (finder == null)
                throw new ObjectDisposedException("RegionFinderConnected has already been disposed.");
            if (matrix == null)
                throw new ArgumentNullException("IntWindow2D is a null reference.");

            NativeMethods.RegionFinder_setMatrix(finder, NativeMethods.ToWindow2D(matrix.GetInternalWin()));
            if (NativeMethods.IsFinderException(NativeMethods.RegionFinder_getFinderExceptionState((AnalysisCore.RegionFinder*)finder)))
                throw NativeMethods.CreateFinderException(NativeMethods.RegionFinder_getFinderExceptionState((AnalysisCore.RegionFinder*)finder));
        }
        
        unsafe public RegionFinderConnected.RegionTypeType RegionType
        {
            get 
            {
                // The field is read once into a local so that the null check and the native call
                // use the same pointer.
                AnalysisCore.RegionFinderConnected* internalFinder = this.finder;
                if (internalFinder == null)
                    throw new ObjectDisposedException("RegionFinderConnected has already been disposed.");
                return (RegionFinderConnected.RegionTypeType)NativeMethods.RegionFinderConnected_getRegionType(internalFinder); 
            }
            set 
            { 
                AnalysisCore.RegionFinderConnected* internalFinder = this.finder;
                if (internalFinder == null)
                    throw new ObjectDisposedException("RegionFinderConnected has already been disposed.");
                NativeMethods.RegionFinderConnected_setRegionType(internalFinder, (AnalysisCore.RegionFinderConnected.RegionTypeType)value); 
            }
        }

        unsafe public AnalysisCore.RegionFinderConnected* GetInternalRegionFinderConnected() 
        {
            AnalysisCore.RegionFinderConnected* internalFinder = this.finder;
            if (internalFinder == null)
                throw new ObjectDisposedException("RegionFinderConnected has already been cleaned up.");
            return internalFinder;
        }
        #region Dispose Section
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool dispose)
        {
            // On an explicit dispose the base call sits in a finally after an empty try, which on
            // .NET Framework keeps a thread abort from interrupting it; on finalization the base
            // is called directly. This override frees nothing of its own.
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
