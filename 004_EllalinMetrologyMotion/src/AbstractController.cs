/*
 * Provides the shared base for motion controllers: it holds the axis collection, an optional
 * pendant and the active configuration name and version, and leaves motion lookup to subclasses.
 * Initialize goes through every axis, then that axis's coordinate systems, then the pendant. It
 * logs and swallows each failure so one broken part never blocks the rest. Assigning a pendant
 * after initialization initializes it at once and then notifies subclasses through
 * OnPendentChanged. Halt stops every axis with the same tolerance, and subclasses raise the fault
 * and confirmation events through the protected On methods.
 */
using Ellalin.Metrology.Common.Logging;
using System;
using Ellalin.Metrology.Can.Status;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Motion
{
    public abstract class AbstractController : IController
    {
		private static readonly ILog log = LogManager.GetLogger(typeof(AbstractController));
        private readonly AxisCollection axes;
        /// <summary>
        /// Set only at the end of Initialize and never cleared here, so initialization runs at most
        /// once per instance.
        /// </summary>
        private bool isInitialized;
        private IPendent pendent;
        private string configName;
        private short configMajorVersion;
        private short configMinorVersion;
        /// <summary>
        /// Makes Dispose(bool) run its body once, whether it is reached from Dispose or from the
        /// finalizer.
        /// </summary>
        private bool isDisposed;

        public abstract IMotion GetMotion();
        public short ConfigMajorVersion
        {
            get { return configMajorVersion; }
        }
        public short ConfigMinorVersion
        {
            get { return configMinorVersion; }
        }

        protected AbstractController()
        {
            this.axes = new AxisCollection();
            // Starts empty rather than null, so ConfigName and the first configuration-change
            // debug message have a value before SetConfiguration is called.
            configName = string.Empty;
        }
        public AxisCollection Axes
        {
            get { return axes; }
        }
        public bool IsInitialized
        {
            get { return isInitialized; }
        }

        public IPendent Pendent
        {
            get
            {
                return pendent;
            }
            set
            {
                if (log.IsDebugEnabled) { log.DebugFormat("Set Pendent - value: {0}", value == null ? "null" : value.GetType().Name); }
                // Reference comparison, so assigning the pendant already held does nothing and
                // raises no change callback.
                if (pendent != value)
                {
                    if (value != null)
                    {
                        // A pendant set before the controller is initialized is left for
                        // Initialize to handle. Here an exception from value.Initialize is not
                        // caught, so the field stays unchanged and OnPendentChanged is not called.
                        if (IsInitialized && !value.IsInitialized)
                        {
                            value.Initialize();
                        }
                    }

                    IPendent oldValue = pendent;
                    pendent = value;
                    // Called after the field is updated, so an override reading Pendent already
                    // sees the new value.
                    OnPendentChanged(oldValue, pendent);
                }
            }
        }

        public string ConfigName
        {
            get { return configName; }
        }

        /// <summary>
        /// Overwrites all three values with no checks, so a null name is stored as given.
        /// </summary>
        public virtual void SetConfiguration(string name, short majorVersion, short minorVersion)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Changing configuration from {0}, {1}.{2} to {3}, {4}.{5}", configName, configMajorVersion, configMinorVersion,
                    name, majorVersion, minorVersion);
            }

            configName = name;
            configMajorVersion = majorVersion;
            configMinorVersion = minorVersion;
        }

        public virtual void Initialize()
        {
            if (log.IsDebugEnabled) { log.DebugFormat("Initialize - IsInitialized: {0}", isInitialized); }
            // A second call returns at once, so axes added after the first call are not
            // initialized by this method.
            if (isInitialized)
            {
                return;
            }

            foreach (IAxis axis in axes)
            {
                try
                {
                    axis.Initialize();
                }
                catch (Exception e)
                {
                    if (log.IsWarnEnabled)
                    {
                        string msg = ExceptionFormatter.FormatDescription("Exception initializing axis " + axis.Label, e);
                        log.Warn(msg, e);
                    }
                }

                // Runs even when the axis itself threw above, so each coordinate system gets its
                // own attempt.
                foreach (IAxisCoordinateSystem coordinateSystem in axis.CoordinateSystems)
                {
                    try
                    {
                        coordinateSystem.Initialize();
                    }
                    catch (Exception e)
                    {
                        if (log.IsWarnEnabled)
                        {
                            string msg = ExceptionFormatter.FormatDescription("Exception initializing coordinate system " + coordinateSystem.Label, e);
                            log.Warn(msg, e);
                        }
                    }
                }
            }
                                      
            if (pendent != null)
            {
                try
                {
                    pendent.Initialize();
                }
                catch (Exception e)
                {
                    if (log.IsWarnEnabled)
                    {
                        string msg = ExceptionFormatter.FormatDescription("Exception initializing the pendent", e);
                        log.Warn(msg, e);
                    }
                }
            }

            // Set even when some parts failed, so those failures show only in the warning log, not
            // in IsInitialized.
            isInitialized = true;
        }

        /// <summary>
        /// The base has no named motions and returns null, so callers must handle a null result
        /// unless a subclass overrides this.
        /// </summary>
        public virtual IMotion GetMotion(string name)
        {
            return null;
        }

        public virtual void Halt()
        {
            if (log.IsDebugEnabled) { log.Debug("Halt"); }
            // Each axis is halted in its own try block, so an exception from one axis does not
            // stop the others. Halt does not check IsInitialized.
            foreach (IAxis axis in axes)
            {
                try
                {
                    axis.Halt();
                }
                catch (Exception e)
                {
                    if (log.IsInfoEnabled)
                    {                            
                        string msg = string.Format("Exception halting axis {0}:", axis.Label);
                        log.Info(ExceptionFormatter.FormatDescription(msg, e), e);
                    }
                }
            }
        }

        #region Fault/FaultCleared events

        public event EventHandler<FaultEventArgs> Fault;
        public event EventHandler<FaultEventArgs> FaultCleared;
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        protected virtual void OnFault(FaultEventArgs e)
        {
            if (Fault != null)
            {
                Fault(this, e);
            }
        }

        protected virtual void OnFaultCleared(FaultEventArgs e)
        {
            if (FaultCleared != null)
            {
                FaultCleared(this, e);
            }
        }

        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            if (InitializeConfirmation != null)
            {
                InitializeConfirmation(this, e);
            }
        }

        #endregion

        #region IDisposable members
        public void Dispose()
        {
            this.Dispose(true);
            // Stops the finalizer from calling Dispose(false) after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// disposeManaged is true from Dispose and false from the finalizer. The base only records
        /// the disposed state, and overrides release their own resources.
        /// </summary>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (isDisposed)
                return;

            isDisposed = true;
        }
        ~AbstractController()
        {
            this.Dispose(false);
        }
        #endregion

        /// <summary>
        /// Empty hook; the base class takes no action when the pendant changes.
        /// </summary>
        protected virtual void OnPendentChanged(IPendent oldValue, IPendent newValue)
        {
        }
    }
}
