/*
 * Managed classes wrap native Core objects. Each class holds a pointer to its native object and
 * forwards property reads, setters and processing calls through NativeMethods. Window and array
 * arguments are unwrapped to their native form with GetInternalWin or GetInternal. After most
 * processing calls, and after the KernelSize setter, the wrapper reads the native status; when
 * NativeMethods.IsError flags it, the exception built by NativeMethods.CreateException from that
 * same status is thrown, so a failed native step stops managed code. Plain getters and the other
 * setters read no status. Each class uses the standard dispose pattern, and ArrayExtrapolatorBase
 * and PeakComparer hand their native pointers to other code only while those pointers are
 * non-null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Filling
{
    public unsafe partial class DataFiller : IDisposable
    {
        /// <summary>
        /// Native filler that every call on this wrapper goes through.
        /// </summary>
        private Ellalin.Metrology.Analysis.Core.Filling.DataFiller* datafill;

        /// <summary>
        /// Runs the disposing branch first and suppresses finalization only afterwards, so if
        /// Dispose(true) throws, the finalizer stays registered.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public unsafe partial class StapleFiller : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.Filling.StapleFiller* stapleFiller;

        /// <summary>
        /// Turns the native status into an exception. IsError decides whether the status counts as
        /// a failure, and CreateException maps the same status to the exception. A non-error status
        /// returns without effect.
        /// </summary>
        private void CheckError()
        {
            if (NativeMethods.IsError(NativeMethods.StapleFillerGetStatus(stapleFiller)))
            {
                throw NativeMethods.CreateException(NativeMethods.StapleFillerGetStatus(stapleFiller));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public unsafe partial class DifferentialFiller : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.Filling.DifferentialFiller* differentialFiller;
        /// <summary>
        /// These three public static fields are shared by every DifferentialFiller and can be
        /// assigned by any caller, so a change is seen process-wide, not per instance.
        /// </summary>
        public static double autoRelaxationFactor;
        public static double defaultToleranceFloor;
        public static double defaultToleranceMultiplier;

        /// <summary>
        /// Same shape as StapleFiller.CheckError but reads the differential filler's status.
        /// </summary>
        private void CheckError()
        {
            if (NativeMethods.IsError(NativeMethods.DifferentialFillerGetStatus(differentialFiller)))
            {
                throw NativeMethods.CreateException(NativeMethods.DifferentialFillerGetStatus(differentialFiller));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class Fft1D : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.Fft1D* fft1d;

        /// <summary>
        /// Sends size and both flags in one native call. This is the only managed path that sets
        /// fullSpectrum explicitly.
        /// </summary>
        public void SetSize(int size, bool isRealOnly, bool fullSpectrum)
        {
            NativeMethods.Fft1DSetSize(fft1d, size, isRealOnly, fullSpectrum);
        }

        /// <summary>
        /// Omits fullSpectrum, so its value after the call is whatever the two-flag native overload
        /// leaves; read FullSpectrum if it matters.
        /// </summary>
        public void SetSize(int size, bool isRealOnly)
        {
            NativeMethods.Fft1DSetSize(fft1d, size, isRealOnly);
        }

        /// <summary>
        /// Not cached: each read calls the native object, so the value always matches its current
        /// state.
        /// </summary>
        public int DataSize
        {
            get { return NativeMethods.Fft1DGetDataSize(fft1d); }
        }

        public int DataStart
        {
            get { return NativeMethods.Fft1DGetDataStart(fft1d); }
        }

        public int Size
        {
            get { return NativeMethods.Fft1DGetSize(fft1d); }
            // The setter passes only the size, unlike SetSize, so IsRealOnly and FullSpectrum keep
            // whatever the single-argument native call leaves them.
            set { NativeMethods.Fft1DSetSize(fft1d, value); }
        }

        public bool IsRealOnly
        {
            get { return NativeMethods.Fft1DIsRealOnly(fft1d); }
        }

        public bool FullSpectrum
        {
            get { return NativeMethods.Fft1DIsFullSpectrum(fft1d); }
        }

        /// <summary>
        /// The direction flag is passed through as given, and no status is read afterwards.
        /// </summary>
        public void Transform(bool forward)
        {
            NativeMethods.Fft1DTransform(fft1d, forward);
        }

        /// <summary>
        /// Writes through the pointer Fft1DReal returns for index i. The managed side never checks
        /// i, so it must lie inside the native buffer; for example, with Size 8, indices 0 to 7 are
        /// the only ones covered by the size.
        /// </summary>
        public void set_Real(int i, double value)
        {
            *NativeMethods.Fft1DReal(fft1d, i) = value;
        }

        /// <summary>
        /// Reads the same element set_Real writes, so get_Real(i) after set_Real(i, v) returns v
        /// unless a Transform ran in between.
        /// </summary>
        public double get_Real(int i)
        {
            return *NativeMethods.Fft1DReal(fft1d, i);
        }

        /// <summary>
        /// Same pointer-write pattern as set_Real, using the imaginary-part accessor.
        /// </summary>
        public void set_Imag(int i, double value)
        {
            *NativeMethods.Fft1DImag(fft1d, i) = value;
        }

        public double get_Imag(int i)
        {
            return *NativeMethods.Fft1DImag(fft1d, i);
        }

        /// <summary>
        /// IndexerName makes the compiled indexer appear as RealOnly rather than Item to other .NET
        /// languages. It goes through Fft1DRealOnly, a separate native accessor from Fft1DReal.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("RealOnly")]
        public double this[int i]
        {
            get { return *NativeMethods.Fft1DRealOnly(fft1d, i); }
            set { *NativeMethods.Fft1DRealOnly(fft1d, i) = value; }
        }

        /// <summary>
        /// Both values are computed natively for bin i; there is no managed index check or caching.
        /// </summary>
        public double MagSquared(int i)
        {
            return NativeMethods.Fft1DMagSquared(fft1d, i);
        }

        public double Phase(int i)
        {
            return NativeMethods.Fft1DPhase(fft1d, i);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Owns the FunctionOfXY it is given: the disposing path deletes it, so the pointer must not be
    /// freed by anyone else.
    /// </summary>
    public unsafe class FuncOfXY : IDisposable
    {
        protected Ellalin.Metrology.Analysis.Core.FunctionOfXY* fofxy;

        /// <summary>
        /// The pointer is stored as given without a null check, and ownership passes to this
        /// wrapper.
        /// </summary>
        public FuncOfXY(Ellalin.Metrology.Analysis.Core.FunctionOfXY* derived)
        {
            fofxy = derived;
        }

        /// <summary>
        /// Frees the native function and clears the field so the wrapper no longer refers to freed
        /// memory.
        /// </summary>
        private void DeleteFunction()
        {
            NativeMethods.delete(fofxy);
            fofxy = null;
        }

        /// <summary>
        /// Only when disposing is true is the native function deleted and the field cleared; when disposing is
        /// false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                NativeMethods.delete(fofxy);
                fofxy = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public unsafe partial class EdgeSizeRemover : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.EdgeSizeRemover* fremove;

        /// <summary>
        /// These four setters only pass values to the native remover, and none of them reads a
        /// status afterwards.
        /// </summary>
        public void MinimumRegionSize(double size)
        {
            NativeMethods.EdgeSizeRemoverSetMinimumRegionSize(fremove, size);
        }

        public void MaximumRegionSize(double size)
        {
            NativeMethods.EdgeSizeRemoverSetMaximumRegionSize(fremove, size);
        }

        public void RemoveEdgeRegion(bool remove)
        {
            NativeMethods.EdgeSizeRemoverSetRemoveEdgeRegion(fremove, remove);
        }

        public void RemoveEdgeRegionSize(double size)
        {
            NativeMethods.EdgeSizeRemoverSetRemoveEdgeRegionSize(fremove, size);
        }

        /// <summary>
        /// Each RemoveRegions overload passes its native windows and then throws if the remover's
        /// status reports an error.
        /// </summary>
        public void RemoveRegions(DoubleWindow2D matrix1)
        {
            NativeMethods.EdgeSizeRemoverRemoveRegions(fremove, matrix1.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.EdgeSizeRemoverGetStatus(fremove)))
            {
                throw NativeMethods.CreateException(NativeMethods.EdgeSizeRemoverGetStatus(fremove));
            }
        }

        /// <summary>
        /// Both native windows are passed in argument order, so swapping matrix1 and matrix2
        /// changes what the native call receives first.
        /// </summary>
        public void RemoveRegions(DoubleWindow2D matrix1, DoubleWindow2D matrix2)
        {
            NativeMethods.EdgeSizeRemoverRemoveRegions(fremove, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.EdgeSizeRemoverGetStatus(fremove)))
            {
                throw NativeMethods.CreateException(NativeMethods.EdgeSizeRemoverGetStatus(fremove));
            }
        }

        /// <summary>
        /// Integer-window overload, with the same status check as the double form.
        /// </summary>
        public void RemoveRegions(IntWindow2D matrix1)
        {
            NativeMethods.EdgeSizeRemoverRemoveRegions(fremove, matrix1.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.EdgeSizeRemoverGetStatus(fremove)))
            {
                throw NativeMethods.CreateException(NativeMethods.EdgeSizeRemoverGetStatus(fremove));
            }
        }

        public void RemoveRegions(IntWindow2D matrix1, IntWindow2D matrix2)
        {
            NativeMethods.EdgeSizeRemoverRemoveRegions(fremove, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.EdgeSizeRemoverGetStatus(fremove)))
            {
                throw NativeMethods.CreateException(NativeMethods.EdgeSizeRemoverGetStatus(fremove));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace Ellalin.Metrology.Analysis.Interop.Differentiation
{
    public unsafe partial class Derivative : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.Differentiation.Derivative* filter;

        /// <summary>
        /// Casts by numeric value in both directions, so the managed and native enums must keep the
        /// same numbering. For example, Slope (1) is sent as native value 1, and a native value
        /// with no managed member comes back as an unnamed DerivativeType without error.
        /// </summary>
        public Ellalin.Metrology.Analysis.Interop.Differentiation.Derivative.DerivativeType DerivativeFilter
        {
            get { return (DerivativeType)NativeMethods.DerivativeGetType(filter); }
            set { NativeMethods.DerivativeSetType(filter, (Ellalin.Metrology.Analysis.Core.Differentiation.Derivative.DerivativeType)value); }
        }

        public int KernelSize
        {
            get { return NativeMethods.DerivativeGetKernelSize(filter); }
            // Unlike the other setters, this one checks status right after the native call, so a
            // kernel size the native filter rejects throws here instead of at the next Calculate.
            set
            {
                NativeMethods.DerivativeSetKernelSize(filter, value);
                if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
                {
                    throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
                }
            }
        }

        public bool IncludeEdges
        {
            get { return NativeMethods.DerivativeGetIncludeEdges(filter); }
            // No status check follows this setter.
            set { NativeMethods.DerivativeSetIncludeEdges(filter, value); }
        }

        /// <summary>
        /// Every Calculate overload has one shape: unwrap the arguments, run the native call, then
        /// throw if the filter's status is an error. The two-argument forms pass both native
        /// objects in argument order.
        /// </summary>
        public void CalculateX(IntWindow2D matrix1, IntWindow2D matrix2)
        {
            NativeMethods.DerivativeCalculateX(filter, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        /// <summary>
        /// Single-window form: the native call receives only this window.
        /// </summary>
        public void CalculateX(IntWindow2D matrix)
        {
            NativeMethods.DerivativeCalculateX(filter, matrix.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void CalculateX(DoubleWindow2D matrix1, DoubleWindow2D matrix2)
        {
            NativeMethods.DerivativeCalculateX(filter, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void CalculateX(DoubleWindow2D matrix)
        {
            NativeMethods.DerivativeCalculateX(filter, matrix.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        /// <summary>
        /// Y-direction counterpart of CalculateX, with the same overload set and status handling.
        /// </summary>
        public void CalculateY(IntWindow2D matrix1, IntWindow2D matrix2)
        {
            NativeMethods.DerivativeCalculateY(filter, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void CalculateY(IntWindow2D matrix)
        {
            NativeMethods.DerivativeCalculateY(filter, matrix.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void CalculateY(DoubleWindow2D matrix1, DoubleWindow2D matrix2)
        {
            NativeMethods.DerivativeCalculateY(filter, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void CalculateY(DoubleWindow2D matrix)
        {
            NativeMethods.DerivativeCalculateY(filter, matrix.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        /// <summary>
        /// Magnitude variant; it follows the same pattern as CalculateX and CalculateY.
        /// </summary>
        public void CalculateMag(IntWindow2D matrix1, IntWindow2D matrix2)
        {
            NativeMethods.DerivativeCalculateMag(filter, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void CalculateMag(IntWindow2D matrix)
        {
            NativeMethods.DerivativeCalculateMag(filter, matrix.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void CalculateMag(DoubleWindow2D matrix1, DoubleWindow2D matrix2)
        {
            NativeMethods.DerivativeCalculateMag(filter, matrix1.GetInternalWin(), matrix2.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void CalculateMag(DoubleWindow2D matrix)
        {
            NativeMethods.DerivativeCalculateMag(filter, matrix.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        /// <summary>
        /// The array overloads unwrap with GetInternal rather than GetInternalWin, because they
        /// take one-dimensional arrays instead of 2-D windows.
        /// </summary>
        public void Calculate(Point3DArray vector1, Point3DArray vector2)
        {
            NativeMethods.DerivativeCalculate(filter, vector1.GetInternal(), vector2.GetInternal());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        /// <summary>
        /// Single-array form of the Point3DArray calculation.
        /// </summary>
        public void Calculate(Point3DArray vector)
        {
            NativeMethods.DerivativeCalculate(filter, vector.GetInternal());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        public void Calculate(DoubleArray vector1, DoubleArray vector2)
        {
            NativeMethods.DerivativeCalculate(filter, vector1.GetInternal(), vector2.GetInternal());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        /// <summary>
        /// Single-array form for DoubleArray input.
        /// </summary>
        public void Calculate(DoubleArray vector)
        {
            NativeMethods.DerivativeCalculate(filter, vector.GetInternal());
            if (NativeMethods.IsError(NativeMethods.DerivativeGetStatus(filter)))
            {
                throw NativeMethods.CreateException(NativeMethods.DerivativeGetStatus(filter));
            }
        }

        /// <summary>
        /// Reads the native values directly, without a status check. For example, type 1 and kernel
        /// size 5 give "Slope, 5" because the enum is formatted by member name.
        /// </summary>
        public override string ToString()
        {
            int kernelSize = NativeMethods.DerivativeGetKernelSize(filter);
            DerivativeType type = (DerivativeType)NativeMethods.DerivativeGetType(filter);
            return string.Format("{0}, {1}", type, kernelSize);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Values must match the native enum numerically, because DerivativeFilter converts between
        /// them by cast only.
        /// </summary>
        public enum DerivativeType
        {
            Smooth = 0,
            Slope = 1,
            Acceleration = 2,
            Jerk = 3,
        }
    }
}

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class Trimmer : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.Trimmer* trim;

        /// <summary>
        /// Numeric cast both ways, as in DerivativeFilter. For example, Left (4) is sent as native
        /// value 4.
        /// </summary>
        public Ellalin.Metrology.Analysis.Interop.Trimmer.TrimMode TrimType
        {
            get { return (TrimMode)NativeMethods.TrimmerGetMode(trim); }
            set { NativeMethods.TrimmerSetMode(trim, (Ellalin.Metrology.Analysis.Core.Trimmer.TrimMode)value); }
        }

        /// <summary>
        /// Size is passed as given, with no managed range check or status read.
        /// </summary>
        public int TrimSize
        {
            get { return NativeMethods.TrimmerGetSize(trim); }
            set { NativeMethods.TrimmerSetSize(trim, value); }
        }

        /// <summary>
        /// Trims the native window, then throws if the trimmer reports an error.
        /// </summary>
        public void Trim(IntWindow2D matrix)
        {
            NativeMethods.TrimmerTrim(trim, matrix.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.TrimmerGetStatus(trim)))
            {
                throw NativeMethods.CreateException(NativeMethods.TrimmerGetStatus(trim));
            }
        }

        public void Trim(DoubleWindow2D matrix)
        {
            NativeMethods.TrimmerTrim(trim, matrix.GetInternalWin());
            if (NativeMethods.IsError(NativeMethods.TrimmerGetStatus(trim)))
            {
                throw NativeMethods.CreateException(NativeMethods.TrimmerGetStatus(trim));
            }
        }

        /// <summary>
        /// Reads mode and size without checking status. For example, mode 2 and size 3 format as
        /// "Outside, 3".
        /// </summary>
        public override string ToString()
        {
            int size = NativeMethods.TrimmerGetSize(trim);
            TrimMode mode = (TrimMode)NativeMethods.TrimmerGetMode(trim);
            return string.Format("{0}, {1}", mode, size);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Numbering must stay in step with the native TrimMode, because TrimType converts only by
        /// cast.
        /// </summary>
        public enum TrimMode
        {
            None = 0,
            All = 1,
            Outside = 2,
            Inside = 3,
            Left = 4,
            Right = 5,
            Top = 6,
            Bottom = 7,
        }
    }

    public unsafe partial class ArrayExtrapolatorBase : IDisposable
    {
        protected Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* baseExtrapolator;
        /// <summary>
        /// Records whether this wrapper owns the native extrapolator. The one-argument constructor
        /// sets it to true; the two-argument one lets a caller wrap an extrapolator it does not
        /// own.
        /// </summary>
        protected bool owner;

        /// <summary>
        /// Protected, so only derived wrappers can create one, each passing its own native
        /// extrapolator.
        /// </summary>
        protected ArrayExtrapolatorBase(Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* @base, bool owner)
        {
            baseExtrapolator = @base;
            this.owner = owner;
        }

        protected ArrayExtrapolatorBase(Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* @base)
        {
            baseExtrapolator = @base;
            owner = true;
        }

        /// <summary>
        /// Forwards straight to the native extrapolator, with no status check on either get or set.
        /// </summary>
        public int ExtrapolationSize
        {
            get { return NativeMethods.ExtrapolatorGetSize(baseExtrapolator); }
            set { NativeMethods.ExtrapolatorSetSize(baseExtrapolator, value); }
        }

        /// <summary>
        /// ExtrapolationEdge has no member for 0, and All (3) equals Left (1) plus Right (2). A
        /// native 0 comes back as an unnamed value.
        /// </summary>
        public Ellalin.Metrology.Analysis.Interop.ArrayExtrapolatorBase.ExtrapolationEdge EdgeType
        {
            get { return (ExtrapolationEdge)NativeMethods.ExtrapolatorGetEdgeType(baseExtrapolator); }
            set { NativeMethods.ExtrapolatorSetEdgeType(baseExtrapolator, (Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase.ExtrapolationEdge)value); }
        }

        /// <summary>
        /// Virtual so derived wrappers can replace the behaviour. The base version calls the native
        /// extrapolator with both arrays in argument order and then checks status.
        /// </summary>
        public virtual void Extrapolate(Point3DArray vector1, Point3DArray vector2)
        {
            NativeMethods.ExtrapolatorExtrapolate(baseExtrapolator, vector1.GetInternal(), vector2.GetInternal());
            if (NativeMethods.IsError(NativeMethods.ExtrapolatorGetStatus(baseExtrapolator)))
            {
                throw NativeMethods.CreateException(NativeMethods.ExtrapolatorGetStatus(baseExtrapolator));
            }
        }

        /// <summary>
        /// Single-array form of the Point3DArray extrapolation.
        /// </summary>
        public virtual void Extrapolate(Point3DArray vector)
        {
            NativeMethods.ExtrapolatorExtrapolate(baseExtrapolator, vector.GetInternal());
            if (NativeMethods.IsError(NativeMethods.ExtrapolatorGetStatus(baseExtrapolator)))
            {
                throw NativeMethods.CreateException(NativeMethods.ExtrapolatorGetStatus(baseExtrapolator));
            }
        }

        /// <summary>
        /// DoubleArray pair overload, with the same status check.
        /// </summary>
        public virtual void Extrapolate(DoubleArray vector1, DoubleArray vector2)
        {
            NativeMethods.ExtrapolatorExtrapolate(baseExtrapolator, vector1.GetInternal(), vector2.GetInternal());
            if (NativeMethods.IsError(NativeMethods.ExtrapolatorGetStatus(baseExtrapolator)))
            {
                throw NativeMethods.CreateException(NativeMethods.ExtrapolatorGetStatus(baseExtrapolator));
            }
        }

        /// <summary>
        /// Single DoubleArray form.
        /// </summary>
        public virtual void Extrapolate(DoubleArray vector)
        {
            NativeMethods.ExtrapolatorExtrapolate(baseExtrapolator, vector.GetInternal());
            if (NativeMethods.IsError(NativeMethods.ExtrapolatorGetStatus(baseExtrapolator)))
            {
                throw NativeMethods.CreateException(NativeMethods.ExtrapolatorGetStatus(baseExtrapolator));
            }
        }

        /// <summary>
        /// A null field is treated as disposed. Copying the field into a local first means the
        /// pointer that was tested is the one returned.
        /// </summary>
        public Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* GetInternalBaseExtrapolator()
        {
            Ellalin.Metrology.Analysis.Core.ArrayExtrapolatorBase* extrapolator = baseExtrapolator;
            if (extrapolator == null)
            {
                throw new ObjectDisposedException("ArrayExtrapolatorBase has already been disposed.");
            }
            return extrapolator;
        }

        /// <summary>
        /// On .NET Framework 4, corrupted-state exceptions such as access violations reach catch
        /// blocks only in methods marked with this attribute.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // If disposing is true, as the public Dispose passes, Destroy runs. Otherwise, which is the
            // value the standard pattern passes from a finalizer, FinalizeNative runs.
            if (disposing)
            {
                Destroy();
            }
            else
            {
                FinalizeNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Values must match the native ExtrapolationEdge, because EdgeType converts only by cast.
        /// </summary>
        public enum ExtrapolationEdge
        {
            Left = 1,
            Right = 2,
            All = 3,
        }
    }

    public unsafe partial class ArrayCycleRemover : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.ArrayCycleRemover* cycleRemover;

        /// <summary>
        /// Passes the slice's native array to the cycle remover, then throws if its status is an
        /// error.
        /// </summary>
        public void Calculate(Point3DArray slice)
        {
            NativeMethods.CycleRemoverCalculate(cycleRemover, slice.GetInternal());
            if (NativeMethods.IsError(NativeMethods.CycleRemoverGetStatus(cycleRemover)))
            {
                throw NativeMethods.CreateException(NativeMethods.CycleRemoverGetStatus(cycleRemover));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public unsafe partial class PeakComparer : IDisposable
    {
        /// <summary>
        /// Native comparer supplied by the derived wrapper that creates this object.
        /// </summary>
        protected Ellalin.Metrology.Analysis.Core.PeakComparer* baseComparer;

        /// <summary>
        /// Protected, so a PeakComparer exists only as the base of a derived wrapper that supplies
        /// its native comparer.
        /// </summary>
        protected PeakComparer(Ellalin.Metrology.Analysis.Core.PeakComparer* @base)
        {
            baseComparer = @base;
        }

        /// <summary>
        /// Throws ObjectDisposedException once baseComparer is null; otherwise it returns the raw
        /// native comparer for use by other wrappers.
        /// </summary>
        public Ellalin.Metrology.Analysis.Core.PeakComparer* GetInternalComparer()
        {
            Ellalin.Metrology.Analysis.Core.PeakComparer* comparer = baseComparer;
            if (comparer == null)
            {
                throw new ObjectDisposedException("PeakComparer has already been disposed.");
            }
            return comparer;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
