/*
 * Managed containers and reference holders the wrappers name: the one-dimensional double array
 * and the 3-D point array handed to the statistics and fits, the region info list, and the base
 * that lets storage objects hand out one wrapper per native object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using core = Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>Array of doubles held by the native core.</summary>
    public unsafe class DoubleArray : IDisposable
    {
        /// <summary>
        /// Native array this wrapper allocates; it is null after Dispose, which makes GetInternal
        /// throw.
        /// </summary>
        private core.DoubleArray* array;
        /// <summary>
        /// Each unit manager is made on the first read of XUnitMngr or YUnitMngr and then reused.
        /// </summary>
        private UnitManager xUnitMan;
        private UnitManager yUnitMan;

        public DoubleArray() : this(0) { }

        public DoubleArray(int size)
        {
            array = NativeMethods.DoubleArray_new(size);
        }

        /// <summary>
        /// Every member reaches the native array through here, so use after Dispose raises
        /// ObjectDisposedException instead of passing null on.
        /// </summary>
        public core.DoubleArray* GetInternal()
        {
            if (array == null) throw new ObjectDisposedException("DoubleArray has already been disposed.");
            return array;
        }

        public int Size { get { return NativeMethods.DoubleArray_Size(GetInternal()); } }

        /// <summary>
        /// Only disposal is checked on the managed side; index goes straight to the native get and
        /// set.
        /// </summary>
        public double this[int index]
        {
            get { return NativeMethods.DoubleArray_Get(GetInternal(), index); }
            set { NativeMethods.DoubleArray_Set(GetInternal(), index, value); }
        }

        /// <summary>
        /// Once cached, the manager is returned without calling GetInternal, so a read after
        /// Dispose still succeeds if an earlier read created it.
        /// </summary>
        public UnitManager XUnitMngr { get { return xUnitMan ?? (xUnitMan = new UnitManager(NativeMethods.DoubleArray_XUnitManager(GetInternal()))); } }
        public UnitManager YUnitMngr { get { return yUnitMan ?? (yUnitMan = new UnitManager(NativeMethods.DoubleArray_YUnitManager(GetInternal()))); } }

        /// <summary>
        /// Deletes the native array at most once: the pointer is cleared, so a second call skips
        /// the delete.
        /// </summary>
        public void Dispose()
        {
            if (array != null) NativeMethods.DoubleArray_delete(array);
            array = null;
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>Array of 3-D points held by the native core.</summary>
    public unsafe class Point3DArray : IDisposable, IEnumerable<Point3D>
    {
        private core.Point3DArray* array;
        /// <summary>
        /// Decides whether Release deletes the native array; each constructor shown sets it to
        /// true.
        /// </summary>
        private bool owner;
        private UnitManager xUnitMan, yUnitMan, zUnitMan;

        public Point3DArray()
        {
            array = NativeMethods.Point3DArray_new();
            owner = true;
        }

        /// <summary>Copies a native point array.</summary>
        public Point3DArray(core.Point3DArray* source)
        {
            // The source is copied into a new array this object owns, so source itself is never
            // deleted here and is not checked for null.
            array = NativeMethods.Point3DArray_new();
            owner = true;
            NativeMethods.Point3DArray_Copy(array, source);
        }

        /// <summary>Copies the native point array at address source (none when 0).</summary>
        public Point3DArray(long source)
            : this()
        {
            // An address of 0 leaves the array from this() empty; any other value is cast to a
            // native array pointer and copied.
            if (source != 0) NativeMethods.Point3DArray_Copy(array, (core.Point3DArray*)source);
        }

        ~Point3DArray()
        {
            Release();
        }

        public core.Point3DArray* GetInternal()
        {
            if (array == null) throw new ObjectDisposedException("Point3DArray has already been disposed.");
            return array;
        }

        /// <summary>Number of points.</summary>
        public int Size { get { return NativeMethods.Point3DArray_Size(GetInternal()); } }

        public Point3D this[int index]
        {
            get
            {
                double x, y, z;
                // The point is rebuilt from three doubles, so changing the returned Point3D does
                // not write back into the array.
                NativeMethods.Point3DArray_Get(GetInternal(), index, out x, out y, out z);
                return new Point3D(x, y, z);
            }
            set { NativeMethods.Point3DArray_Set(GetInternal(), index, value.X, value.Y, value.Z); }
        }

        /// <summary>Inserts a point before index (index == Size appends).</summary>
        public void Insert(int index, double x, double y, double z)
        {
            NativeMethods.Point3DArray_Insert(GetInternal(), index, x, y, z);
        }

        public void Insert(int index, Point3D point)
        {
            Insert(index, point.X, point.Y, point.Z);
        }

        /// <summary>Sets the number of points; new points are zero.</summary>
        public void Resize(int size)
        {
            NativeMethods.Point3DArray_Resize(GetInternal(), size);
        }

        /// <summary>Removes all points.</summary>
        public void Reset()
        {
            NativeMethods.Point3DArray_Resize(GetInternal(), 0);
        }

        /// <summary>All points, in order.</summary>
        public Point3D[] Raw
        {
            get
            {
                int n = Size;
                var raw = new Point3D[n];
                // Size is read once into n; each element then goes through the indexer, which
                // calls the native get.
                for (int i = 0; i < n; i++) raw[i] = this[i];
                return raw;
            }
            set
            {
                // Resizing first makes indices 0 to Length - 1 exist: setting three points on a
                // five-point array resizes it to 3, then overwrites those three.
                Resize(value.Length);
                for (int i = 0; i < value.Length; i++) NativeMethods.Point3DArray_Set(GetInternal(), i, value[i].X, value[i].Y, value[i].Z);
            }
        }

        /// <summary>
        /// The axis is chosen by number: 0 for X, 1 for Y and 2 for Z in these three getters.
        /// </summary>
        public UnitManager XUnitMngr { get { return xUnitMan ?? (xUnitMan = new UnitManager(NativeMethods.Point3DArray_UnitManager(GetInternal(), 0))); } }
        public UnitManager YUnitMngr { get { return yUnitMan ?? (yUnitMan = new UnitManager(NativeMethods.Point3DArray_UnitManager(GetInternal(), 1))); } }
        public UnitManager ZUnitMngr { get { return zUnitMan ?? (zUnitMan = new UnitManager(NativeMethods.Point3DArray_UnitManager(GetInternal(), 2))); } }

        public IEnumerator<Point3D> GetEnumerator()
        {
            // As an iterator, this reads Size at the first MoveNext, not when GetEnumerator is
            // called, and keeps that count for the whole pass.
            int n = Size;
            for (int i = 0; i < n; i++) yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        private void Release()
        {
            // The pointer is cleared even when not owned, so later GetInternal calls throw.
            if (array != null && owner) NativeMethods.Point3DArray_delete(array);
            array = null;
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>Region info list of a segmentation, handed out by the native core.</summary>
    public unsafe class RegionInfoArray : IDisposable
    {
        /// <summary>
        /// Not allocated by this class; freeing it, if at all, is left to the disposing callback.
        /// </summary>
        private core.RegionInfoArray* array;
        private readonly OnDisposing disposing;

        public RegionInfoArray(core.RegionInfoArray* array, OnDisposing disposing)
        {
            this.array = array;
            this.disposing = disposing;
        }

        public RegionInfoArray(core.RegionInfoArray* array) : this(array, null) { }

        public core.RegionInfoArray* GetInternal()
        {
            if (array == null) throw new ObjectDisposedException("RegionInfoArray has already been disposed.");
            return array;
        }

        public void Dispose()
        {
            // The callback gets this while array is still set, so it can still call GetInternal;
            // with no callback the pointer is just dropped.
            if (array != null && disposing != null) disposing(this);
            array = null;
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>Info of one region of a segmentation.</summary>
    public unsafe class RegionInfo
    {
        /// <summary>
        /// Nothing here clears info, so GetInternalInfo throws only when null was passed to the
        /// constructor.
        /// </summary>
        private core.RegionInfo* info;

        public RegionInfo(core.RegionInfo* info) { this.info = info; }

        public core.RegionInfo* GetInternalInfo()
        {
            if (info == null) throw new ObjectDisposedException("RegionInfo has already been disposed.");
            return info;
        }
    }
}

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>Base of the region finders (segmenters): they label the regions of a matrix.</summary>
    public abstract class RegionFinder : IDisposable
    {
        ~RegionFinder()
        {
            Dispose(false);
        }

        /// <summary>
        /// Does nothing in this class; disposing is true from Dispose() and false from the
        /// finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        /// <summary>
        /// Runs Dispose(true) and then suppresses the finalizer, so the finalizer does not call
        /// Dispose(bool) again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
