/*
 * Forces a full managed collection, including pending finalizers, before each call into the native
 * library's memory tracking. Any finalizers waiting to run have finished before native memory is
 * checked, marked or totalled.
 */
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop
{
    public sealed class UnmanagedMemoryMonitor
    {
        /// <summary>
        /// A private constructor blocks instantiation, since every member is static.
        /// </summary>
        private UnmanagedMemoryMonitor()
        {
        }

        #region CheckMemory

        public static void CheckMemory()
        {
            System.GC.Collect();
            // The second Collect reclaims objects that only became unreachable once their
            // finalizers ran.
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            Ellalin.Metrology.Analysis.Interop.NativeMethods.CheckUnmanagedMemory();
        }

        #endregion

        #region Mark

        public static int Mark()
        {
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            return Ellalin.Metrology.Analysis.Interop.NativeMethods.Mark();
        }

        #endregion

        #region TotalMemoryAllocated

        public static long TotalMemoryAllocated()
        {
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            return Ellalin.Metrology.Analysis.Interop.NativeMethods.TotalMemoryAllocated();
        }

        #endregion

        public static string[] GetUnmanagedStackTrace()
        {
            return null;
        }
    }
}
