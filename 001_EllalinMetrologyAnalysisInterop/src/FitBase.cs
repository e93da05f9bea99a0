/*
 * Wraps a pointer to a native fitter and forwards every setting, result query and data operation
 * to the StandardInterop layer. Each member first treats a null native pointer as a disposed
 * object and throws ObjectDisposedException. Operations that take data (fit, fit-and-remove,
 * remove, add, generate) call into native code once, then ask the fitter's error manager whether
 * anything failed and, if so, throw an exception built from that manager. Only the fit and
 * fit-and-remove calls then dispose and rebuild the three axis unit managers, so unit manager
 * objects read before such a call are disposed after it.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public partial class FitBase : IDisposable
    {
        #region Fields
        /// <summary>
        /// Native fitter that every member forwards to; a null value is the only disposal signal
        /// tested anywhere in this class, so each member checks it before any native call.
        /// </summary>
        protected unsafe Ellalin.Metrology.Analysis.Core.FitBase* baseFitter;
        /// <summary>
        /// Managed wrappers around the native fitter's x, y and z unit managers; they are built in
        /// the constructor and replaced, with the old ones disposed, after each successful fit or
        /// fit-and-remove call.
        /// </summary>
        protected UnitManager xUnitMan;
        protected UnitManager yUnitMan;
        protected UnitManager zUnitMan;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Takes the native fitter pointer with no null check and builds the three unit manager
        /// wrappers from it, so a null argument reaches StandardInterop unchanged.
        /// </summary>
        public unsafe FitBase(Ellalin.Metrology.Analysis.Core.FitBase* @base)
        {
            // Must run before the y and z lines: they read the pointer through the field, and
            // before this assignment the field still holds its default null, so moving this line
            // down would hand a null pointer to BaseFitYUnitMan and BaseFitZUnitMan.
            this.baseFitter = @base;
            this.xUnitMan = new UnitManager(StandardInterop.BaseFitXUnitMan(@base));
            this.yUnitMan = new UnitManager(StandardInterop.BaseFitYUnitMan(baseFitter));
            this.zUnitMan = new UnitManager(StandardInterop.BaseFitZUnitMan(baseFitter));
        }

        #endregion
      
        #region Properties
        /// <summary>
        /// Returns the cached wrapper rather than a fresh read from native code, and that wrapper
        /// is disposed by the next successful fit; for example, u = XUnitMngr; FitPoints(p); leaves
        /// u disposed while XUnitMngr now returns a new instance, so read the property again after
        /// fitting.
        /// </summary>
        public unsafe UnitManager XUnitMngr
        {
            get
            {
                if (this.baseFitter == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return this.xUnitMan;
            }
        }

        /// <summary>
        /// Same caching and disposal behaviour as XUnitMngr, for the y axis.
        /// </summary>
        public unsafe UnitManager YUnitMngr
        {
            get
            {
                if (this.baseFitter == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return this.yUnitMan;
            }
        }

        /// <summary>
        /// Same caching and disposal behaviour as XUnitMngr, for the z axis.
        /// </summary>
        public unsafe UnitManager ZUnitMngr
        {
            get
            {
                if (this.baseFitter == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return this.zUnitMan;
            }
        }

        /// <summary>
        /// Read-only value queried from the native fitter on every access; nothing is cached in
        /// this wrapper, so it reflects whatever state the most recent native operation left
        /// behind.
        /// </summary>
        public unsafe int ClipCount
        {
            get
            {
                // Copies the field once so the null test and the native call use the same pointer
                // value; the setters and getters below all follow this pattern.
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetClipCount(b);
            }
        }

        /// <summary>
        /// Read-only and queried from native code on each access like ClipCount; no error manager
        /// check follows the call, so this getter never throws for a native-side error.
        /// </summary>
        public unsafe double Rms
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetRms(b);
            }
        }

        /// <summary>
        /// Getter and setter both pass straight through to the native fitter; this wrapper keeps no
        /// copy of the flag and applies no check to it.
        /// </summary>
        public unsafe bool MaskData
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetMaskData(b);
            }

            // The setters never consult the error manager afterwards, unlike the data operations,
            // so a value the native side does not accept raises no exception here.
            set
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                StandardInterop.FitBaseSetMaskData(b, value);
            }
        }

        /// <summary>
        /// Forwarded as a double with no range check in this wrapper, so zero, negative, infinite
        /// or NaN values all reach the native fitter unchanged.
        /// </summary>
        public unsafe double ClipSigma
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetClipSigma(b);
            }

            set
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                StandardInterop.FitBaseSetClipSigma(b, value);
            }
        }

        /// <summary>
        /// Boolean forwarded to the native fitter alongside ClipSigma; the wrapper enforces no
        /// combination between this flag, ClipSigma, ClipLow and ClipHigh.
        /// </summary>
        public unsafe bool UseSigmaClip
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetUseSigmaClip(b);
            }

            set
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                StandardInterop.FitBaseSetUseSigmaClip(b, value);
            }
        }

        /// <summary>
        /// Boolean passed through to the native fitter unchanged; how it interacts with ClipHigh
        /// and UseSigmaClip is decided entirely on the native side.
        /// </summary>
        public unsafe bool ClipLow
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetClipLow(b);
            }

            set
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                StandardInterop.FitBaseSetClipLow(b, value);
            }
        }

        /// <summary>
        /// Boolean passed through to the native fitter unchanged, mirroring ClipLow in shape.
        /// </summary>
        public unsafe bool ClipHigh
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetClipHigh(b);
            }

            set
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                StandardInterop.FitBaseSetClipHigh(b, value);
            }
        }

        /// <summary>
        /// Boolean passed through unchanged; SampleSize is a separate native setting and is not
        /// adjusted when this flag changes.
        /// </summary>
        public unsafe bool UseSubSampling
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetUseSubSampling(b);
            }

            set
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                StandardInterop.FitBaseSetUseSubSampling(b, value);
            }
        }

        /// <summary>
        /// Integer forwarded unchanged in both directions; zero or negative sizes are not rejected
        /// by this wrapper.
        /// </summary>
        public unsafe int SampleSize
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetSampleSize(b);
            }

            set
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                StandardInterop.FitBaseSetSampleSize(b, value);
            }
        }

        /// <summary>
        /// Integer forwarded unchanged; zero or negative limits are not rejected by this wrapper
        /// and their effect depends on the native fitter.
        /// </summary>
        public unsafe int MaxNumIterations
        {
            get
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                return StandardInterop.FitBaseGetMaxNumIterations(b);
            }

            set
            {
                Ellalin.Metrology.Analysis.Core.FitBase* b = this.baseFitter;
                if (b == null)
                {
                    throw new ObjectDisposedException("FitBase has already been disposed.");
                }

                StandardInterop.FitBaseSetMaxNumIterations(b, value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fits the native fitter to the integer grid's internal window, then checks the error
        /// manager; on error it throws before touching the unit managers, so the wrappers read
        /// before the call stay usable.
        /// </summary>
        public unsafe void FitMatrix(IntWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            // matrix is dereferenced without a null check, so a null argument throws
            // NullReferenceException from GetInternalWin before any native code runs.
            StandardInterop.FitBaseFitMatrix(this.baseFitter, matrix.GetInternalWin());

            // The error manager is fetched twice, once to test and once to build the exception;
            // both fetches read the same fitter, so the exception describes the error just tested.
            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }

            // Reached only when no error is present: the old wrappers are disposed and new ones
            // are built from whatever the native fitter now returns for each axis, so any earlier
            // reference a caller kept is a disposed object from here on.
            if (this.xUnitMan != null) { this.xUnitMan.Dispose(); }
            if (this.yUnitMan != null) { this.yUnitMan.Dispose(); }
            if (this.zUnitMan != null) { this.zUnitMan.Dispose(); }
            this.xUnitMan = new UnitManager(StandardInterop.BaseFitXUnitMan(this.baseFitter));
            this.yUnitMan = new UnitManager(StandardInterop.BaseFitYUnitMan(this.baseFitter));
            this.zUnitMan = new UnitManager(StandardInterop.BaseFitZUnitMan(this.baseFitter));
        }

        /// <summary>
        /// Same steps as the integer overload (fit, error check, unit manager rebuild) but for a
        /// grid of doubles.
        /// </summary>
        public unsafe void FitMatrix(DoubleWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseFitMatrix(this.baseFitter, matrix.GetInternalWin());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }

            if (this.xUnitMan != null) { this.xUnitMan.Dispose(); }
            if (this.yUnitMan != null) { this.yUnitMan.Dispose(); }
            if (this.zUnitMan != null) { this.zUnitMan.Dispose(); }
            this.xUnitMan = new UnitManager(StandardInterop.BaseFitXUnitMan(this.baseFitter));
            this.yUnitMan = new UnitManager(StandardInterop.BaseFitYUnitMan(this.baseFitter));
            this.zUnitMan = new UnitManager(StandardInterop.BaseFitZUnitMan(this.baseFitter));
        }

        /// <summary>
        /// Same fit, error check and unit manager rebuild, applied to a 3D point array through its
        /// GetInternal handle; a null points argument throws NullReferenceException before native
        /// code runs.
        /// </summary>
        public unsafe void FitPoints(Point3DArray points)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseFitPoints(this.baseFitter, points.GetInternal());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }

            if (this.xUnitMan != null) { this.xUnitMan.Dispose(); }
            if (this.yUnitMan != null) { this.yUnitMan.Dispose(); }
            if (this.zUnitMan != null) { this.zUnitMan.Dispose(); }
            this.xUnitMan = new UnitManager(StandardInterop.BaseFitXUnitMan(this.baseFitter));
            this.yUnitMan = new UnitManager(StandardInterop.BaseFitYUnitMan(this.baseFitter));
            this.zUnitMan = new UnitManager(StandardInterop.BaseFitZUnitMan(this.baseFitter));
        }

        /// <summary>
        /// Fits and removes in one native call on an integer grid; like the pure fits it rebuilds
        /// the unit managers afterwards, whereas RemoveMatrix leaves them alone.
        /// </summary>
        public unsafe void FitRemoveMatrix(IntWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseFitRemoveMatrix(this.baseFitter, matrix.GetInternalWin());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }

            if (this.xUnitMan != null) { this.xUnitMan.Dispose(); }
            if (this.yUnitMan != null) { this.yUnitMan.Dispose(); }
            if (this.zUnitMan != null) { this.zUnitMan.Dispose(); }
            this.xUnitMan = new UnitManager(StandardInterop.BaseFitXUnitMan(this.baseFitter));
            this.yUnitMan = new UnitManager(StandardInterop.BaseFitYUnitMan(this.baseFitter));
            this.zUnitMan = new UnitManager(StandardInterop.BaseFitZUnitMan(this.baseFitter));
        }

        /// <summary>
        /// Double-grid form of FitRemoveMatrix with the identical error check and unit manager
        /// rebuild.
        /// </summary>
        public unsafe void FitRemoveMatrix(DoubleWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseFitRemoveMatrix(this.baseFitter, matrix.GetInternalWin());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }

            if (this.xUnitMan != null) { this.xUnitMan.Dispose(); }
            if (this.yUnitMan != null) { this.yUnitMan.Dispose(); }
            if (this.zUnitMan != null) { this.zUnitMan.Dispose(); }
            this.xUnitMan = new UnitManager(StandardInterop.BaseFitXUnitMan(this.baseFitter));
            this.yUnitMan = new UnitManager(StandardInterop.BaseFitYUnitMan(this.baseFitter));
            this.zUnitMan = new UnitManager(StandardInterop.BaseFitZUnitMan(this.baseFitter));
        }

        /// <summary>
        /// Point-array form of the fit-and-remove call; it throws from the error manager before the
        /// rebuild, so on failure the old unit managers remain in place.
        /// </summary>
        public unsafe void FitRemovePoints(Point3DArray points)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseFitRemovePoints(this.baseFitter, points.GetInternal());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }

            if (this.xUnitMan != null) { this.xUnitMan.Dispose(); }
            if (this.yUnitMan != null) { this.yUnitMan.Dispose(); }
            if (this.zUnitMan != null) { this.zUnitMan.Dispose(); }
            this.xUnitMan = new UnitManager(StandardInterop.BaseFitXUnitMan(this.baseFitter));
            this.yUnitMan = new UnitManager(StandardInterop.BaseFitYUnitMan(this.baseFitter));
            this.zUnitMan = new UnitManager(StandardInterop.BaseFitZUnitMan(this.baseFitter));
        }

        /// <summary>
        /// Removes using the fitter's current state in one native call with no fit of its own, so
        /// the result depends on what earlier native calls left; the unit managers are not rebuilt.
        /// </summary>
        public unsafe void RemoveMatrix(IntWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseRemoveMatrix(this.baseFitter, matrix.GetInternalWin());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Double-grid form of RemoveMatrix; same single native call and error check, unit managers
        /// untouched.
        /// </summary>
        public unsafe void RemoveMatrix(DoubleWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseRemoveMatrix(this.baseFitter, matrix.GetInternalWin());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Point-array form of RemoveMatrix; a failure reported by the error manager surfaces as
        /// the exception built from it.
        /// </summary>
        public unsafe void RemovePoints(Point3DArray points)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseRemovePoints(this.baseFitter, points.GetInternal());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Counterpart of RemoveMatrix: one native call on the integer grid, then the error check;
        /// the unit managers are not touched.
        /// </summary>
        public unsafe void AddMatrix(IntWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseAddMatrix(this.baseFitter, matrix.GetInternalWin());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Double-grid form of AddMatrix with the same single call and error check.
        /// </summary>
        public unsafe void AddMatrix(DoubleWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseAddMatrix(this.baseFitter, matrix.GetInternalWin());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Point-array form of AddMatrix; like the other add and remove calls it does not rebuild
        /// the unit managers.
        /// </summary>
        public unsafe void AddPoints(Point3DArray points)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseAddPoints(this.baseFitter, points.GetInternal());

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Fills the given integer grid from the fitter; the U1 attribute marshals skipNoData as a
        /// one-byte value, and the flag is passed through unchanged.
        /// </summary>
        public unsafe void GenerateMatrix(IntWindow2D matrix, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool skipNoData)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseGenerateMatrix(this.baseFitter, matrix.GetInternalWin(), skipNoData);

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Convenience overload that always passes false for skipNoData, so GenerateMatrix(m)
        /// behaves exactly like GenerateMatrix(m, false).
        /// </summary>
        public unsafe void GenerateMatrix(IntWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseGenerateMatrix(this.baseFitter, matrix.GetInternalWin(), false);

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Double-grid form of GenerateMatrix with an explicit skipNoData flag, marshalled as one
        /// byte like the integer form.
        /// </summary>
        public unsafe void GenerateMatrix(DoubleWindow2D matrix, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool skipNoData)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseGenerateMatrix(this.baseFitter, matrix.GetInternalWin(), skipNoData);

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Double-grid convenience overload; always passes false, matching GenerateMatrix(m,
        /// false).
        /// </summary>
        public unsafe void GenerateMatrix(DoubleWindow2D matrix)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseGenerateMatrix(this.baseFitter, matrix.GetInternalWin(), false);

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Fills the point array from the fitter with an explicit skipNoData flag; generation
        /// leaves the unit managers unchanged, as with add and remove.
        /// </summary>
        public unsafe void GeneratePoints(Point3DArray points, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool skipNoData)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseGeneratePoints(this.baseFitter, points.GetInternal(), skipNoData);

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Point-array convenience overload; always passes false, matching GeneratePoints(points,
        /// false).
        /// </summary>
        public unsafe void GeneratePoints(Point3DArray points)
        {
            if (this.baseFitter == null)
            {
                throw new ObjectDisposedException("FitBase has already been disposed.");
            }

            StandardInterop.FitBaseGeneratePoints(this.baseFitter, points.GetInternal(), false);

            if (StandardInterop.ErrMgrIsErrorPresent(StandardInterop.BaseFitErrMgr(this.baseFitter)))
            {
                throw Globals.Exceptions.GenerateExceptionOf(StandardInterop.BaseFitErrMgr(this.baseFitter));
            }
        }

        /// <summary>
        /// Hands out the same raw native pointer this wrapper uses, for other interop code; the
        /// null check holds only at the moment of the call, and the exception message here says
        /// cleaned up rather than disposed.
        /// </summary>
        public unsafe Ellalin.Metrology.Analysis.Core.FitBase* GetInternalBaseFit()
        {
            Ellalin.Metrology.Analysis.Core.FitBase* tempFitBase = this.baseFitter;
            if (tempFitBase == null)
            {
                throw new ObjectDisposedException("FitBase has already been cleaned up.");
            }
            else
            {
                return tempFitBase;
            }
        }

        #endregion

     
        #region IDisposable Members
        /// <summary>
        /// Dispose pattern entry: true, as passed by Dispose(), runs releaseManagedResources, and
        /// any other call runs releaseUnmanagedResources; the branches are exclusive, so one call
        /// runs exactly one of them.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            #region Dispose
            if (disposing)
            {   
                #region Release managed resources
                releaseManagedResources();
                #endregion
            }
            else
            {
                #region Release unmanaged resources
                releaseUnmanagedResources();
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Public disposal runs the managed branch and then tells the garbage collector not to
        /// finalize this object, so a finalizer, if one is declared, does not run afterwards.
        /// </summary>
        public void Dispose()
        {
            #region Dispose
            Dispose(true);
            GC.SuppressFinalize(this);
            #endregion
        }
        #endregion
    }
}
