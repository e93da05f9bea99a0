// Stands in for the native analysis core's object memory and status objects (Ellalin.Metrology.Analysis.Core.Status,
// the C runtime's operator new/delete behind Module1.@new/Module1.delete and Module1's status helpers dod, exq, dnt,
// dns, dnv, cuw). Native objects are blocks of unmanaged memory; a status belongs to the object it reports on.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Core
{
    /// <summary>Status of a native object: an error code (0 = none) and its message.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe partial struct Status
    {
        public uint Code;
        public sbyte* Message;
        public bool Hard;
    }
}

namespace Ellalin.Metrology.Analysis.Core.StandIn
{
    using Ellalin.Metrology.Analysis.Core;

    /// <summary>Memory, statuses and managed state of the stand-in native objects.</summary>
    public static unsafe class Native
    {
        /// <summary>Error code set by entry points of the analysis algorithms that are not present.</summary>
        public const uint NotPresentCode = 30;
        public const string NotPresentMessage = "native analysis core is not present";

        static readonly object sync = new object();
        static readonly Dictionary<IntPtr, IntPtr> statuses = new Dictionary<IntPtr, IntPtr>();
        static readonly Dictionary<IntPtr, object> states = new Dictionary<IntPtr, object>();
        static Status* global;

        /// <summary>Zeroed unmanaged block (operator new).</summary>
        public static void* Alloc(long size)
        {
            if (size < 1) size = 1;
            IntPtr p = Marshal.AllocHGlobal((IntPtr)size);
            byte* b = (byte*)p;
            for (long i = 0; i < size; i++) b[i] = 0;
            return (void*)p;
        }

        /// <summary>Frees a block and whatever state or status hangs on it (operator delete).</summary>
        public static void Free(void* p)
        {
            if (p == null) return;
            lock (sync)
            {
                IntPtr key = (IntPtr)p;
                IntPtr st;
                if (statuses.TryGetValue(key, out st)) { FreeStatus((Status*)st); statuses.Remove(key); }
                object state;
                if (states.TryGetValue(key, out state)) { states.Remove(key); (state as IDisposable)?.Dispose(); }
            }
            Marshal.FreeHGlobal((IntPtr)p);
        }

        /// <summary>Allocates an object block that carries a managed state.</summary>
        public static T* New<T>(object state) where T : unmanaged
        {
            T* p = (T*)Alloc(sizeof(T));
            SetState(p, state);
            return p;
        }

        public static void SetState(void* p, object state)
        {
            lock (sync) states[(IntPtr)p] = state;
        }

        /// <summary>The managed state of an object block, created on first use.</summary>
        public static S State<S>(void* p) where S : class, new()
        {
            if (p == null) throw new NullReferenceException("native object is null");
            lock (sync)
            {
                object o;
                if (!states.TryGetValue((IntPtr)p, out o) || !(o is S)) { o = new S(); states[(IntPtr)p] = o; }
                return (S)o;
            }
        }

        public static bool HasState<S>(void* p) where S : class
        {
            lock (sync) { object o; return p != null && states.TryGetValue((IntPtr)p, out o) && o is S; }
        }

        /// <summary>The status object of a native object.</summary>
        public static Status* StatusOf(void* owner)
        {
            lock (sync)
            {
                if (owner == null)
                {
                    if (global == null) global = (Status*)Alloc(sizeof(Status));
                    return global;
                }
                IntPtr st;
                if (!statuses.TryGetValue((IntPtr)owner, out st))
                {
                    st = (IntPtr)Alloc(sizeof(Status));
                    statuses[(IntPtr)owner] = st;
                }
                return (Status*)st;
            }
        }

        public static void SetError(Status* status, uint code, string message, bool hard)
        {
            Clear(status);
            status->Code = code;
            status->Hard = hard;
            status->Message = (sbyte*)Marshal.StringToHGlobalAnsi(message);
        }

        public static void SetError(void* owner, uint code, string message)
        {
            SetError(StatusOf(owner), code, message, true);
        }

        public static void Clear(Status* status)
        {
            if (status->Message != null) Marshal.FreeHGlobal((IntPtr)status->Message);
            status->Message = null;
            status->Code = 0;
            status->Hard = false;
        }

        static void FreeStatus(Status* status)
        {
            Clear(status);
            Marshal.FreeHGlobal((IntPtr)status);
        }

        /// <summary>An algorithm of the native core that is not present was called on owner.</summary>
        public static void NotPresent(void* owner)
        {
            SetError(StatusOf(owner), NotPresentCode, NotPresentMessage, true);
        }

        /// <summary>A call without an owning object: the error goes to the shared status.</summary>
        public static void NotPresent()
        {
            NotPresent(null);
        }

        public static Exception Exception()
        {
            return new NotSupportedException(NotPresentMessage);
        }

        public static string Text(sbyte* s)
        {
            return s == null ? string.Empty : new string(s);
        }
    }
}

namespace f
{
    /// <summary>Handle holding a managed DataContext (a gcroot).</summary>
    public unsafe partial struct lw { public IntPtr handle; }
    /// <summary>Handle holding a managed PropertyBag (a gcroot).</summary>
    public unsafe partial struct lv { public IntPtr handle; }
    public unsafe partial struct rb { public IntPtr handle; }
    /// <summary>Native property bag and data context records.</summary>
    public unsafe partial struct jv { public IntPtr handle; }
    public unsafe partial struct jw { public IntPtr handle; }
    /// <summary>C++/CLI module start-up support record.</summary>
    public partial struct LanguageSupport { }
    public partial struct UnmanagedPropertyBag { }
    public partial struct UnmanagedDataContext { }

    /// <summary>Stands in for the C++/CLI runtime exception raised when a mixed module fails to load.</summary>
    public class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }
        public ModuleLoadException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>Stands in for the C++/CLI runtime exception raised when handling a load failure fails again.</summary>
    public class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception inner, Exception nested) : base(message, inner) { NestedException = nested; }
        public Exception NestedException { get; private set; }
    }
}

internal unsafe partial class Module1
{
    /// <summary>Operator new.</summary>
    internal static void* @new(ulong size) { return Ellalin.Metrology.Analysis.Core.StandIn.Native.Alloc((long)size); }
    /// <summary>Operator delete.</summary>
    internal static void delete(void* p) { Ellalin.Metrology.Analysis.Core.StandIn.Native.Free(p); }
    /// <summary>Is the status an error.</summary>
    internal static bool dod(Ellalin.Metrology.Analysis.Core.Status* status) { return status != null && status->Code != 0; }
    /// <summary>Is the status a hard error (not a warning).</summary>
    internal static bool exq(Ellalin.Metrology.Analysis.Core.Status* status) { return status != null && status->Code != 0 && status->Hard; }
    /// <summary>Clears the status.</summary>
    internal static void dnt(Ellalin.Metrology.Analysis.Core.Status* status) { if (status != null) Ellalin.Metrology.Analysis.Core.StandIn.Native.Clear(status); }
    /// <summary>Error code of the status.</summary>
    internal static uint dns(Ellalin.Metrology.Analysis.Core.Status* status) { return status->Code; }
    /// <summary>Message of the status.</summary>
    internal static sbyte* dnv(Ellalin.Metrology.Analysis.Core.Status* status) { return status->Message; }
    /// <summary>Managed exception of an error status (the status is cleared).</summary>
    internal static Exception cuw(Ellalin.Metrology.Analysis.Core.Status* status) { return CreateAnalysisLibException(status); }
}

/// <summary>Stands in for the C++/CLI runtime's start-up progress record.</summary>
internal static class Progress
{
    internal enum State { START, STARTED, COMPLETE }
}

namespace Ellalin.Metrology.Analysis.Core.Storage
{
    /// <summary>Native objects that keep a reference to their managed wrapper.</summary>
    public partial struct ManagedReferenceHolder { }
}

namespace Ellalin.Metrology.Analysis.Core
{
    public partial struct DataContext { }
    public partial struct DoubleArray { }
    public partial struct Point3DArray { }
    public partial struct RegionInfoArray { }
    public partial struct RegionInfo { }
    public partial struct RegionFinder { }
}

namespace Ellalin.Metrology.Analysis.Core.NShear
{
    public partial struct RiRadii { }
}

// Namespaces of the native core that the wrappers import.
namespace Ellalin.Metrology.Analysis.Core.Calculation.VectorFit { }
namespace Ellalin.Metrology.Analysis.Core.Regions { }
namespace Ellalin.Metrology.Analysis.Core.UnitConverter { }

/// <summary>Stands in for the C runtime's native start-up state of a mixed module.</summary>
internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized,
}

/// <summary>Stands in for the C++/CLI runtime's module uninitializer: runs the registered handlers when the domain unloads.</summary>
internal sealed class ModuleUninitializer
{
    internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
    private EventHandler handlers;

    private ModuleUninitializer()
    {
        AppDomain.CurrentDomain.DomainUnload += (s, e) => { var h = handlers; if (h != null) h(s, e); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { var h = handlers; if (h != null) h(s, e); };
    }

    internal void AddHandler(EventHandler handler)
    {
        handlers += handler;
    }
}

internal unsafe partial class Module1
{
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;
    static readonly System.Collections.Generic.List<IntPtr> exitFunctions = new System.Collections.Generic.List<IntPtr>();

    /// <summary>Registers a function to run at module exit (the C runtime's _atexit_m).</summary>
    internal static int _atexit_m(delegate*<void> function)
    {
        lock (exitFunctions) exitFunctions.Add((IntPtr)function);
        return 0;
    }

    /// <summary>Module exit functions of the native statics: the stand-in core holds no native statics to tear down.</summary>
    internal static void cxw() { }
    internal static void cxy() { }
    internal static void dhs() { }
    internal static void dhu() { }
}

namespace Ellalin.Metrology.Analysis.Core
{
    /// <summary>Window record the native averagers take.</summary>
    public partial struct InternalWindow2D { }

    public unsafe partial struct UnitManager
    {
        /// <summary>The category of the manager's units.</summary>
        public Ellalin.Metrology.Analysis.Core.UnitConverter.UnitCategory Category
        {
            get
            {
                fixed (UnitManager* self = &this)
                {
                    var f = Ellalin.Metrology.Analysis.Core.StandIn.UnitCore.FamilyOf(self);
                    return f.Kind == Ellalin.Metrology.Analysis.Core.StandIn.UnitKind.Linear ? Ellalin.Metrology.Analysis.Core.UnitConverter.UnitCategory.Lateral : Ellalin.Metrology.Analysis.Core.UnitConverter.UnitCategory.Other;
                }
            }
        }
    }

    public partial struct Status
    {
        /// <summary>No error recorded.</summary>
        public bool Success() { return Code == 0; }

        /// <summary>The managed exception of this status.</summary>
        public unsafe Exception CreateException()
        {
            fixed (Status* self = &this)
            {
                return new Ellalin.Metrology.Analysis.Interop.CoreException(self);
            }
        }
    }
}

namespace Ellalin.Metrology.Analysis.Core.UnitConverter
{
    /// <summary>Categories of unit managers.</summary>
    public enum UnitCategory { Other = 0, Lateral = 1, Height = 2 }
}

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    /// <summary>Status codes of the native fitters.</summary>
    public enum FitStatus { OK = 0, Error = 1 }
}
