/*
 * Wraps native calculation objects in disposable managed classes. Each class holds one pointer to
 * its native counterpart and forwards inputs by handing the internal handles of the array, window
 * and unit-number wrappers to Module1 functions. After a calculation it reads the object's state
 * and throws the exception built by Module1.cuw whenever Module1.dod returns true for that state.
 * Classes whose constructors are shown allocate native memory with Module1.@new and run a native
 * initializer on it. Dispose later runs the matching teardown, frees the memory and nulls the
 * pointer, so a repeated Dispose finds nothing to release.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    public partial class Length: System.IDisposable {
        /// <summary>
        /// Native object owned by this wrapper; every member here passes it to a Module1 function
        /// and never copies it.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Length* length;
        /// <summary>
        /// Passes the native object and the array's internal handle to Module1.fwx, then reads the
        /// object's state through Module1.enu and throws the exception from Module1.cuw when
        /// Module1.dod returns true for it.
        /// </summary>
        public unsafe void Calculate(DoubleArray vector) {
            Module1.fwx(length, vector.GetInternal());
            // The state is read a second time to build the exception rather than kept from the
            // test, so both reads see the state left by the fwx call just made.
            if (Module1.dod(Module1.enu(length))) {
                throw Module1.cuw(Module1.enu(length));
            }
        }
        /// <summary>
        /// Same steps as the DoubleArray overload; the static type of the Point3DArray handle picks
        /// which Module1.fwx overload runs.
        /// </summary>
        public unsafe void Calculate(Point3DArray vector) {
            Module1.fwx(length, vector.GetInternal());
            if (Module1.dod(Module1.enu(length))) {
                throw Module1.cuw(Module1.enu(length));
            }
        }
        /// <summary>
        /// Runs the dispose logic with true, then tells the garbage collector not to run a
        /// finalizer for this object, since the native memory has already been handled.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    public partial class Homogeneity: System.IDisposable {
        /// <summary>
        /// Pointer to the native homogeneity object shared by the thread flag and both Calculate
        /// overloads.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Homogeneity* homogeneity;
        /// <summary>
        /// Reads and writes the flag directly on the native object, so a value set here stays on it
        /// across later Calculate calls; the bool crosses as a single byte in both directions.
        /// </summary>
        public unsafe bool AllowMultipleThreads {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return Module1.enw(homogeneity);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                Module1.enx(homogeneity, value);
            }
        }
        /// <summary>
        /// Sends the integer window and the thickness handle to Module1.gbi, then throws the
        /// exception from Module1.cuw when Module1.dod returns true for the state read through
        /// Module1.eny.
        /// </summary>
        public unsafe void Calculate(IntWindow2D matrix, UnitNumber thickness) {
            Module1.gbi(homogeneity, matrix.GetInternalWin(), thickness.GetInternal());
            if (Module1.dod(Module1.eny(homogeneity))) {
                throw Module1.cuw(Module1.eny(homogeneity));
            }
        }
        /// <summary>
        /// Identical to the integer overload apart from the element type of the window; gbi is
        /// chosen by the static type of the handle GetInternalWin returns.
        /// </summary>
        public unsafe void Calculate(DoubleWindow2D matrix, UnitNumber thickness) {
            Module1.gbi(homogeneity, matrix.GetInternalWin(), thickness.GetInternal());
            if (Module1.dod(Module1.eny(homogeneity))) {
                throw Module1.cuw(Module1.eny(homogeneity));
            }
        }
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class CountValid: System.IDisposable {
        /// <summary>
        /// Native counting object used by the instance Count overloads and the thread flag; the
        /// static CountNoThreads overloads never touch it.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.CountValid* cv;
        private unsafe void CheckError() {
            if (Module1.dod(Module1.enz(cv))) {
                throw Module1.cuw(Module1.enz(cv));
            }
        }

        /// <summary>
        /// Returns what Module1.ftq reports for the vector, but only after checking the state
        /// through Module1.enz and Module1.dod, so a failed count throws instead of returning a
        /// number.
        /// </summary>
        public unsafe int Count(Point3DArray vector) {
            int a = Module1.ftq(cv, vector.GetInternal());
            if (Module1.dod(Module1.enz(cv))) {
                throw Module1.cuw(Module1.enz(cv));
            }
                return a;
        }

        public unsafe int Count(DoubleArray vector) {
            int a = Module1.ftq(cv, vector.GetInternal());
            if (Module1.dod(Module1.enz(cv))) {
                throw Module1.cuw(Module1.enz(cv));
            }
                return a;
        }

        /// <summary>
        /// Window overloads go through the same ftq and state check as the array overloads; only
        /// the handle comes from GetInternalWin instead of GetInternal.
        /// </summary>
        public unsafe int Count(IntWindow2D matrix) {
            int a = Module1.ftq(cv, matrix.GetInternalWin());
            if (Module1.dod(Module1.enz(cv))) {
                throw Module1.cuw(Module1.enz(cv));
            }
                return a;
        }

        public unsafe int Count(DoubleWindow2D matrix) {
            int a = Module1.ftq(cv, matrix.GetInternalWin());
            if (Module1.dod(Module1.enz(cv))) {
                throw Module1.cuw(Module1.enz(cv));
            }
                return a;
        }

        /// <summary>
        /// Needs no instance, so nothing has to be created or disposed for it, and no state check
        /// runs afterwards: whatever Module1.ftr returns goes straight back to the caller.
        /// </summary>
        public static unsafe int CountNoThreads(Point3DArray vector) {
            return Module1.ftr(vector.GetInternal());
        }

        public static unsafe int CountNoThreads(DoubleArray vector) {
            return Module1.ftr(vector.GetInternal());
        }

        public static unsafe int CountNoThreads(IntWindow2D matrix) {
            return Module1.ftr(matrix.GetInternalWin());
        }

        public static unsafe int CountNoThreads(DoubleWindow2D matrix) {
            return Module1.ftr(matrix.GetInternalWin());
        }

        /// <summary>
        /// Stored on the native object, so it affects only the instance Count overloads of this
        /// object; the bool crosses as a single byte.
        /// </summary>
        public unsafe bool AllowMultipleThreads {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return Module1.eoa(cv);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                Module1.eob(cv, value);
            }
        }
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    /// <summary>
    /// Owns one native flatness object whose lifetime runs from the constructor to Dispose; the
    /// class is not partial, so all of its members are the ones declared here.
    /// </summary>
    public class IsoFlatness: System.IDisposable {
        /// <summary>
        /// Null before construction finishes, when allocation returned null, and after disposal.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* iso;
        private unsafe void CheckError() {
            if (Module1.dod(Module1.ftm(iso))) {
                throw Module1.cuw(Module1.ftm(iso));
            }
        }

        /// <summary>
        /// Allocates a fixed byte count with Module1.@new and initializes it in place with
        /// Module1.ftk, keeping the pointer ftk returns as the owned object.
        /// </summary>
        public unsafe IsoFlatness() {
            Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* memory = (Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness*)Module1.@new(1384ul);
            // Starts true and is cleared only once ftk returns, so an exception thrown from ftk
            // leaves it true and the finally block frees the raw block before the exception
            // propagates.
            System.Boolean fail = true;

            Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* created;
            try {
                // When @new returns null the initializer is skipped and the field ends up null;
                // nothing in the constructor throws for that case.
                if(memory != null) {
                    created = Module1.ftk(memory);
                    fail = false;
                }
                else {
                    created = null;
                    fail = false;
                }
            }
            finally {
                // On the success path the memory now belongs to the initialized object and must
                // not be deleted here, or the field would point at freed memory.
                if (fail) {
                    Module1.delete(memory);
                }
            }
            // Assigned only after the try block completes, so a constructor that throws never
            // leaves a pointer in the field.
            iso = created;
        }

        /// <summary>
        /// Values are fixed explicitly rather than by declaration order: Lower is 0, Middle 1 and
        /// Upper 2, so reordering the members changes nothing, but changing a number changes the
        /// value a caller passes.
        /// </summary>
        public enum PlaneId {
            Upper = 2,
            Middle = 1,
            Lower = 0,
        }

        /// <summary>
        /// Runs Module1.eoc on the object, frees its memory with Module1.delete and nulls the
        /// field; the null check makes a second call a no-op instead of a second delete.
        /// </summary>
        private unsafe void ReleaseNative() {
            Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* target;
            Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* current = iso;
            if (current != null) { 
                target = current;
                Module1.eoc(target);
                Module1.delete(target);
                iso = null;
            }
        }

        /// <summary>
        /// Both branches perform the same teardown: the true branch inline and the false branch
        /// through ReleaseNative. Either way the object is torn down once, freed and the pointer
        /// cleared.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean dsp) {
            if (dsp) {
                Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* target;
                Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* current = iso;
                if (current != null) { 
                    target = current;
                    Module1.eoc(target);
                    Module1.delete(target);
                    iso = null;
                }
            }
            else {
                ReleaseNative();
            }
        }

        /// <summary>
        /// Calling Dispose twice is harmless because the first call nulls the pointer and the
        /// second skips the release.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Same ownership scheme as IsoFlatness: Module1.eod initializes the native object, Module1.eou
    /// tears it down, and Module1.eot supplies the state that CheckError tests.
    /// </summary>
    public class Iso10110Prt5: System.IDisposable {
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* iso;
        private unsafe void CheckError() {
            if (Module1.dod(Module1.eot(iso))) {
                throw Module1.cuw(Module1.eot(iso));
            }
        }

        public unsafe Iso10110Prt5() {
            Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* memory = (Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5*)Module1.@new(720ul);
            System.Boolean fail = true;

            Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* created;
            try {
                if(memory != null) {
                    created = Module1.eod(memory);
                    fail = false;
                }
                else {
                    created = null;
                    fail = false;
                }
            }
            finally {
                if (fail) {
                    Module1.delete(memory);
                }
            }
            iso = created;
        }

        /// <summary>
        /// The order matters: eou runs on the live object before delete frees its memory, and the
        /// field is nulled last so a repeated release skips both.
        /// </summary>
        private unsafe void ReleaseNative() {
            Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* target;
            Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* current = iso;
            if (current != null) { 
                target = current;
                Module1.eou(target);
                Module1.delete(target);
                iso = null;
            }
        }

        /// <summary>
        /// Either value of dsp leads to the same eou, delete and null sequence.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean dsp) {
            if (dsp) {
                Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* target;
                Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* current = iso;
                if (current != null) { 
                    target = current;
                    Module1.eou(target);
                    Module1.delete(target);
                    iso = null;
                }
            }
            else {
                ReleaseNative();
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    public partial class Pvr: System.IDisposable {
        /// <summary>
        /// Every property on this class is write-only or read-only and goes straight to the native
        /// object; nothing is cached on the managed side.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Pvr* pvr;
        /// <summary>
        /// Each bool setter is marshaled as one byte and written into the native object through its
        /// own Module1 function.
        /// </summary>
        public unsafe bool Piston {
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                Module1.eov(pvr, value);
            }
        }
        public unsafe bool Plane {
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                Module1.eow(pvr, value);
            }
        }
        public unsafe bool Sphere {
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                Module1.eox(pvr, value);
            }
        }
        public unsafe bool Cylinder {
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                Module1.eoy(pvr, value);
            }
        }
        public unsafe bool Spherical3 {
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                Module1.eoz(pvr, value);
            }
        }
        public unsafe bool Coma {
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                Module1.epa(pvr, value);
            }
        }
        public unsafe double Factor {
            set {
                Module1.epb(pvr, value);
            }
        }
        public unsafe double CenterDelta {
            set {
                Module1.epc(pvr, value);
            }
        }
        /// <summary>
        /// The managed enum value is cast to the native ClipMode by its number, so ClipModeEqual,
        /// which is 1, arrives as native value 1. The numbers on both sides must stay aligned.
        /// </summary>
        public unsafe Pvr.PvrClipMode ClipMode {
            set {
                Module1.epd(pvr, (Ellalin.Metrology.Analysis.Core.Calculation.Pvr.ClipMode)value);
            }
        }
        /// <summary>
        /// Explicit numbers, not member order, fix the values that the ClipMode cast passes
        /// through.
        /// </summary>
        public enum PvrClipMode {
            ClipModeManual = 2,
            ClipModeEqual = 1,
            ClipModeAutomatic = 0,
        }
        /// <summary>
        /// Both flags compare the same code from Module1.epk against different native values, so at
        /// most one is true, and both are false when the code is any other value.
        /// </summary>
        public unsafe bool ErrorGreater {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return (Module1.epk(pvr) == Ellalin.Metrology.Analysis.Core.Calculation.Pvr.ErrorCode.ErrorGreater);
            }
        }
        public unsafe bool ErrorLess {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return (Module1.epk(pvr) == Ellalin.Metrology.Analysis.Core.Calculation.Pvr.ErrorCode.ErrorLess);
            }
        }
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    /// <summary>
    /// Wraps one native area object; Module1.fud initializes it, Module1.fue tears it down, and
    /// Module1.epm supplies the state that CheckError tests.
    /// </summary>
    public class Area: System.IDisposable {
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Area* sa;
        private unsafe void CheckError() {
            if (Module1.dod(Module1.epm(sa))) {
                throw Module1.cuw(Module1.epm(sa));
            }
        }

        private unsafe void ReleaseNative() {
            Ellalin.Metrology.Analysis.Core.Calculation.Area* target;
            Ellalin.Metrology.Analysis.Core.Calculation.Area* current = sa;
            if (current != null) { 
                target = current;
                Module1.fue(target);
                Module1.delete(target);
                sa = null;
            }
        }

        /// <summary>
        /// Follows the same allocate, initialize and fail-safe delete sequence as the other
        /// constructors: the raw block is freed only when fud throws, and a null allocation leaves
        /// the field null.
        /// </summary>
        public unsafe Area() {
            Ellalin.Metrology.Analysis.Core.Calculation.Area* memory = (Ellalin.Metrology.Analysis.Core.Calculation.Area*)Module1.@new(256ul);
            System.Boolean fail = true;

            Ellalin.Metrology.Analysis.Core.Calculation.Area* created;
            try {
                if(memory != null) {
                    created = Module1.fud(memory);
                    fail = false;
                }
                else {
                    created = null;
                    fail = false;
                }
            }
            finally {
                if (fail) {
                    Module1.delete(memory);
                }
            }
            sa = created;
        }

        /// <summary>
        /// Both branches end with the native object torn down by fue, its memory deleted and the
        /// field null, so a later Dispose finds nothing to release.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean dsp) {
            if (dsp) {
                Ellalin.Metrology.Analysis.Core.Calculation.Area* target;
                Ellalin.Metrology.Analysis.Core.Calculation.Area* current = sa;
                if (current != null) { 
                    target = current;
                    Module1.fue(target);
                    Module1.delete(target);
                    sa = null;
                }
            }
            else {
                ReleaseNative();
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    /// <summary>
    /// Wraps one native perimeter object; Module1.fta initializes it, Module1.ftb tears it down,
    /// and Module1.epo supplies the state that CheckError tests.
    /// </summary>
    public class Perimeter: System.IDisposable {
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* p;
        private unsafe void CheckError() {
            if (Module1.dod(Module1.epo(p))) {
                throw Module1.cuw(Module1.epo(p));
            }
        }

        private unsafe void ReleaseNative() {
            Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* target;
            Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* current = p;
            if (current != null) { 
                target = current;
                Module1.ftb(target);
                Module1.delete(target);
                p = null;
            }
        }

        public unsafe Perimeter() {
            Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* memory = (Ellalin.Metrology.Analysis.Core.Calculation.Perimeter*)Module1.@new(112ul);
            System.Boolean fail = true;

            Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* created;
            try {
                if(memory != null) {
                    created = Module1.fta(memory);
                    fail = false;
                }
                else {
                    created = null;
                    fail = false;
                }
            }
            finally {
                if (fail) {
                    Module1.delete(memory);
                }
            }
            p = created;
        }

        /// <summary>
        /// The null check guards the teardown, so disposing a Perimeter whose allocation returned
        /// null, or one already disposed, makes no native calls.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean dsp) {
            if (dsp) {
                Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* target;
                Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* current = p;
                if (current != null) { 
                    target = current;
                    Module1.ftb(target);
                    Module1.delete(target);
                    p = null;
                }
            }
            else {
                ReleaseNative();
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    public partial class OgiveError: System.IDisposable {
        /// <summary>
        /// Native object shared by CheckError and Calculate; both read its state through
        /// Module1.epp.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.OgiveError* oe;
        private unsafe void CheckError() {
            if (Module1.dod(Module1.epp(oe))) {
                throw Module1.cuw(Module1.epp(oe));
            }
        }

        /// <summary>
        /// Passes the data window and the radius handle to Module1.gbx, then throws the exception
        /// from Module1.cuw when Module1.dod returns true for the state from Module1.epp.
        /// </summary>
        public unsafe void Calculate(DoubleWindow2D data, UnitNumber radCrv) {
            Module1.gbx(oe, data.GetInternalWin(), radCrv.GetInternal());
            if (Module1.dod(Module1.epp(oe))) {
                throw Module1.cuw(Module1.epp(oe));
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    /// <summary>
    /// The native object is created by Module1.fwt, used by Module1.fwv in both Calculate
    /// overloads, and torn down by Module1.fwu.
    /// </summary>
    public class Autocorrelation: System.IDisposable {
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* autocorrelation;
        /// <summary>
        /// The fail flag is cleared only after fwt returns, so an exception from fwt frees the raw
        /// block in the finally block and leaves the field unassigned.
        /// </summary>
        public unsafe Autocorrelation() {
            Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* memory = (Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation*)Module1.@new(40ul);
            System.Boolean fail = true;

            Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* created;
            try {
                if(memory != null) {
                    created = Module1.fwt(memory);
                    fail = false;
                }
                else {
                    created = null;
                    fail = false;
                }
            }
            finally {
                if (fail) {
                    Module1.delete(memory);
                }
            }
            autocorrelation = created;
        }

        /// <summary>
        /// The field is set to null whether or not an object was present, so after this call every
        /// path sees a null pointer.
        /// </summary>
        private unsafe void ReleaseNative() {
            Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* current = autocorrelation;
            if(current != null) {
                Module1.fwu(current);
                Module1.delete(current);
            }
            autocorrelation = null;
        }

        /// <summary>
        /// Both the input and the output window handles go to Module1.fwv, so the caller supplies
        /// and owns the output window. The state is checked through Module1.epr afterwards.
        /// </summary>
        public unsafe void Calculate(DoubleWindow2D data, DoubleWindow2D output) {
            Module1.fwv(autocorrelation, data.GetInternalWin(), output.GetInternalWin());
            if (Module1.dod(Module1.epr(autocorrelation))) {
                throw Module1.cuw(Module1.epr(autocorrelation));
            }
        }

        /// <summary>
        /// One-dimensional form of the window overload: the same fwv and epr sequence with array
        /// handles for data and output.
        /// </summary>
        public unsafe void Calculate(DoubleArray data, DoubleArray output) {
            Module1.fwv(autocorrelation, data.GetInternal(), output.GetInternal());
            if (Module1.dod(Module1.epr(autocorrelation))) {
                throw Module1.cuw(Module1.epr(autocorrelation));
            }
        }

        /// <summary>
        /// Either branch runs fwu, then delete, then nulls the field, so no branch can free memory
        /// twice.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean dsp) {
            if (dsp) {
                Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* current = autocorrelation;
                if(current != null) {
                    Module1.fwu(current);
                    Module1.delete(current);
                }
                autocorrelation = null;
            }
            else {
                ReleaseNative();
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
namespace Ellalin.Metrology.Analysis.Interop.Calculation {
    /// <summary>
    /// Wraps a native object set up by Module1.gbm and torn down by Module1.gbn; Module1.gbo runs
    /// the calculation and Module1.ept supplies the state that is checked.
    /// </summary>
    public class AutocorrelationLength: System.IDisposable {
        /// <summary>
        /// Shared by every instance and thread, and not initialized anywhere in the class, so it
        /// holds 0.0 until a caller assigns it.
        /// </summary>
        public static double DefaultThreshold;
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* al;
        private unsafe void CheckError() {
            if (Module1.dod(Module1.ept(al))) {
                throw Module1.cuw(Module1.ept(al));
            }
        }

        public unsafe AutocorrelationLength() {
            Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* memory = (Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength*)Module1.@new(112ul);
            System.Boolean fail = true;

            Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* created;
            try {
                if(memory != null) {
                    created = Module1.gbm(memory);
                    fail = false;
                }
                else {
                    created = null;
                    fail = false;
                }
            }
            finally {
                if (fail) {
                    Module1.delete(memory);
                }
            }
            al = created;
        }

        private unsafe void ReleaseNative() {
            Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* current = al;
            if(current != null) {
                Module1.gbn(current);
                Module1.delete(current);
            }
            al = null;
        }

        /// <summary>
        /// The threshold travels to Module1.gbo with the window handle; the state from Module1.ept
        /// is then tested, and the exception from Module1.cuw is thrown when Module1.dod returns
        /// true.
        /// </summary>
        public unsafe void Calculate(DoubleWindow2D acMat, double threshold) {
            Module1.gbo(al, acMat.GetInternalWin(), threshold);
            if (Module1.dod(Module1.ept(al))) {
                throw Module1.cuw(Module1.ept(al));
            }
        }

        /// <summary>
        /// Same gbo and state check as the window overload, but driven by an array handle instead
        /// of a window.
        /// </summary>
        public unsafe void Calculate(DoubleArray acVec, double threshold) {
            Module1.gbo(al, acVec.GetInternal(), threshold);
            if (Module1.dod(Module1.ept(al))) {
                throw Module1.cuw(Module1.ept(al));
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean dsp) {
            if (dsp) {
                Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* current = al;
                if(current != null) {
                    Module1.gbn(current);
                    Module1.delete(current);
                }
                al = null;
            }
            else {
                ReleaseNative();
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Owns a native object initialized by Module1.fwi and torn down by Module1.fwj; Module1.epu
    /// supplies the state that CheckError tests.
    /// </summary>
    public class CenterFinder: System.IDisposable {
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* center;
        private unsafe void CheckError() {
            if (Module1.dod(Module1.epu(center))) {
                throw Module1.cuw(Module1.epu(center));
            }
        }

        private unsafe void ReleaseNative() {
            Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* current = center;
            if(current != null) {
                Module1.fwj(current);
                Module1.delete(current);
            }
            center = null;
        }

        /// <summary>
        /// Allocates a fixed byte count, initializes it with fwi and keeps the returned pointer.
        /// The raw block is deleted only when fwi throws, and a null allocation leaves the field
        /// null.
        /// </summary>
        public unsafe CenterFinder() {
            Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* memory = (Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder*)Module1.@new(80ul);
            System.Boolean fail = true;

            Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* created;
            try {
                if(memory != null) {
                    created = Module1.fwi(memory);
                    fail = false;
                }
                else {
                    created = null;
                    fail = false;
                }
            }
            finally {
                if (fail) {
                    Module1.delete(memory);
                }
            }
            center = created;
        }

        /// <summary>
        /// Numbers are set explicitly and do not follow declaration order: LegacyFilledCentroid is
        /// 2 although it appears after LegacyMinimumEnclosingStraightRectangle, which is 3. Any
        /// value a caller stores or passes is the number, not the position.
        /// </summary>
        public enum MethodType {
            Centroid = 0,
            FilledCentroid = 1,
            LegacyMinimumEnclosingStraightRectangle = 3,
            LegacyFilledCentroid = 2,
            MinimumEnclosingStraightRectangle = 4,
            MinimumEnclosingRectangle = 5,
            MaximumEnclosedCircle = 6,
            MinimumEnclosingCircle = 7,
            CircleFit = 8,
            LegacyInnerRadius = 9,
            LegacyOuterRadius = 10,
            Fixed = 11,
        }

        /// <summary>
        /// The null check plus the nulling of the field keeps fwj and delete from ever running
        /// twice on the same object.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean dsp) {
            if (dsp) {
                Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* current = center;
                if(current != null) {
                    Module1.fwj(current);
                    Module1.delete(current);
                }
                center = null;
            }
            else {
                ReleaseNative();
            }
        }

        /// <summary>
        /// Values run from 0 to 2 in declaration order, and each member carries its number
        /// explicitly.
        /// </summary>
        public enum DataSelectionType {
            AllData = 0,
            LargestRegion = 1,
            IndividualRegions = 2,
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
