/*
 * The attributes stored beside measured data: a property bag of named values (comments, units,
 * instrument conditions) that a measurement file carries along with its surface, and the unit
 * converter sets the files report for their data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using core = Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    /// <summary>Named values of any simple type.</summary>
    [Serializable]
    public class PropertyBag
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.Ordinal);

        /// <summary>Sets (or replaces) a named value.</summary>
        public void SetData(string name, object value)
        {
            if (name == null) throw new ArgumentNullException("name");
            values[name] = value;
        }

        /// <summary>The named value, or defaultValue when the bag does not hold it.</summary>
        public T GetData<T>(string name, T defaultValue)
        {
            object value;
            if (name == null || !values.TryGetValue(name, out value) || value == null) return defaultValue;
            if (value is T) return (T)value;
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public object GetData(string name)
        {
            object value;
            return name != null && values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The names held.</summary>
        public IEnumerable<string> Names { get { return values.Keys; } }
    }

    /// <summary>The data attributes of a measurement.</summary>
    [Serializable]
    public unsafe class DataContext : IDisposable
    {
        private readonly PropertyBag dataAttributes = new PropertyBag();
        [NonSerialized]
        private core.DataContext* unmanaged;

        /// <summary>The attributes stored with the data.</summary>
        public PropertyBag DataAttributes { get { return dataAttributes; } }

        /// <summary>The native context that refers back to this object.</summary>
        public core.DataContext* GetUnmanaged()
        {
            if (unmanaged == null) unmanaged = NativeMethods.DataContext_new(this);
            return unmanaged;
        }

        public void Dispose()
        {
            if (unmanaged != null) NativeMethods.DataContext_delete(unmanaged);
            unmanaged = null;
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>The converters of one kind of stored data (lateral and height).</summary>
    public class UnitConverterSet
    {
        public UnitConverter XConverter { get; set; }
        public UnitConverter YConverter { get; set; }
        public UnitConverter ZConverter { get; set; }
    }

    /// <summary>The converters of stored acquisition data.</summary>
    public class AcquisitionUnitConverters
    {
        public UnitConverterSet Frames { get; set; }
    }

    /// <summary>Base of storage wrappers: one managed wrapper per native object.</summary>
    public abstract unsafe class ManagedReferenceSource : IDisposable
    {
        private static readonly Dictionary<IntPtr, WeakReference> wrappers = new Dictionary<IntPtr, WeakReference>();
        private IntPtr key;

        /// <summary>The live wrapper of a native object, or null.</summary>
        protected internal static ManagedReferenceSource Create(core.Storage.ManagedReferenceHolder* holder)
        {
            lock (wrappers)
            {
                WeakReference w;
                if (holder != null && wrappers.TryGetValue((IntPtr)holder, out w)) return w.Target as ManagedReferenceSource;
                return null;
            }
        }

        /// <summary>Registers this wrapper as the one of the native object.</summary>
        protected void Register(void* native)
        {
            lock (wrappers)
            {
                key = (IntPtr)native;
                wrappers[key] = new WeakReference(this);
            }
        }

        ~ManagedReferenceSource()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (wrappers)
            {
                if (key != IntPtr.Zero) wrappers.Remove(key);
                key = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
