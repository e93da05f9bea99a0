/*
 * Holds the axes, an optional pendent, and the configuration name and version for a CAN-bus
 * controller, and drives them through initialize, halt and dispose. The axis collection starts
 * empty and nothing here adds to it, so any axes arrive through the Axes property before
 * Initialize is called. Initialize starts each axis and then that axis's coordinate systems, then
 * the pendent, and only then marks the controller as initialized. SetConfiguration only stores its
 * values, and GetMotion returns a fresh CanMotion on each call. Dispose releases the pendent and
 * every axis once, then drops the collection.
 */
using System;


using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    public class CanMotionController : IController
    {
        /// <summary>
        /// One logger is shared by all instances, and each debug or trace message is guarded by a
        /// level check so the message is not built when that level is off.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CanMotionController));
        #region Constructors

        /// <summary>
        /// Use this constructor.
        /// </summary>
        public CanMotionController()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CanMotionController()");
                UnusedEvents();
            }
            pendent = null;
            axes = new AxisCollection();
            // The name stays empty until SetConfiguration is called, and both version fields stay
            // zero until then.
            configName = "";
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the availables axes for this collection.
        /// </summary>
        public AxisCollection Axes { get { return axes; } }

        /// <summary>
        /// A pendent to go with this axis.
        /// </summary>
        public IPendent Pendent
        {
            get { return pendent; }
            set
            {
                pendent = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the motion controller.
        /// </summary>
        public IMotion GetMotion()
        {
            if (log.IsDebugEnabled)
                log.Debug("GetMotion");
            return new CanMotion();
        }

        public IMotion GetMotion(string name)
        {
            // Named motions are not supported by this controller, so every name yields null.
            return null;
        }

        /// <summary>
        /// Returns a boolean value indicating whether or not the controller has been initialized.
        /// </summary>
        public bool IsInitialized { get { return isInitialized; } }

        /// <summary>
        /// Returns the name of the configuration.
        /// </summary>
        public string ConfigName { get { return configName; } }

        /// <summary>
        /// Returns the config file major version number
        /// </summary>
        public short ConfigMajorVersion { get { return configMajorVersion; } }

        /// <summary>
        /// Returns the config file minor version number
        /// </summary>
        public short ConfigMinorVersion { get { return configMinorVersion; } }

        /// <summary>
        /// Set the current controller configuration.
        /// </summary>
        public void SetConfiguration(string name, short majorVersion, short minorVersion)
        {
            // Values are stored as given, with no validation and no effect on axes that are
            // already initialized.
            configName = name;
            configMajorVersion = majorVersion;
            configMinorVersion = minorVersion;
        }

        /// <summary>
        /// Initializes the controller with the current settings.
        /// </summary>
        public void Initialize()
        {
            if (log.IsDebugEnabled)
                log.Debug("Initialize()");

            //if no axis on controller, we are done
            if (axes.Count.Equals(0))
            {
                // With no axes the controller counts as initialized at once, and the pendent is
                // not initialized even when one is set.
                isInitialized = true;
                return;
            }
            if (log.IsDebugEnabled)
                log.Debug("Initialize axes.");
            //initialize axes and cs
            foreach (var axis in axes)
            {
                // Each axis is initialized before its own coordinate systems, one axis at a time.
                axis.Initialize();
                foreach (var cs in axis.CoordinateSystems)
                {
                    cs.Initialize();
                }
            }

            // Object.Equals(null, pendent) is true only when pendent is null, so this check is
            // simply a null test.
            if (!Object.Equals(null, pendent))
            {
                if (log.IsDebugEnabled)
                    log.Debug("Initialize pendent.");
                pendent.Initialize();           
            }

            // The flag is set only after every axis, coordinate system and the pendent have
            // finished; an exception from any of them leaves it false.
            isInitialized = true;
           
            return;
        }

        /// <summary>
        /// Halt all motion immediately.
        /// </summary>
        public void Halt()
        {
            if (log.IsDebugEnabled)
                log.Debug("Halt");
            // Only the axes are halted, in collection order; the pendent and coordinate systems
            // are not called, and no initialization check is made.
            foreach(var axis in axes)
                axis.Halt();
           
        }
        #endregion

        #region Events

        /// <summary>
        /// A generalized Fault event handler.
        /// </summary>
        public event EventHandler<FaultEventArgs> Fault;

        /// <summary>
        /// A generalized FaultCleared event handler.
        /// </summary>
        public event EventHandler<FaultEventArgs> FaultCleared;

        /// <summary>
        /// A generalized InitializeConfirmation event that gets triggered when Initialize is called from the client.
        /// </summary>
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        /// <summary>
        /// An overridable method to trigger the InitializeConfirmation event.
        /// </summary>
        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            if (InitializeConfirmation != null)
                InitializeConfirmation(this, e);
        }

        /// <summary>
        /// Done so we don't blow an compiler warning.
        /// </summary>
        private void UnusedEvents()
        {
            var fault = Fault;
            var faultCleared = FaultCleared;        
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Default implementation of the dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard implementation of dispose with a parameter.
        /// </summary>
        /// <param name="disposeOfManagedResources">Specify if managed resources should be disposed as well.</param>
        protected virtual void Dispose(bool disposeOfManagedResources)
        {
            if (log.IsTraceEnabled)
                log.Trace("Dispose: "+disposeOfManagedResources);
            // The isDisposed guard makes repeated calls only log, so no axis or pendent is
            // disposed twice.
            if (!isDisposed)
            {
                if (log.IsTraceEnabled)
                    log.Trace("Resources not disposed.");
                if (disposeOfManagedResources)
                {
                    if (log.IsTraceEnabled)
                        log.Trace("Disposing of managed resources.");
                    if (!Object.Equals(null, pendent))
                    {
                        // The pendent is released and cleared before any axis is disposed.
                        pendent.Dispose();
                        pendent = null;
                    }
                    foreach (var axis in axes)
                    {
                        axis.Dispose();
                    }
                    // After this point the Axes property returns null.
                    axes = null;
                }
                if (log.IsTraceEnabled)
                    log.Trace("Disposing of unmanaged resources.");
                // The flag is set even when only the unmanaged path ran, so a later Dispose(true)
                // skips the managed resources.
                isDisposed = true;
            }
            else
            {
                if (log.IsTraceEnabled)
                    log.Trace("Resources already disposed.");
            }
        }
        #endregion

        #region Private Fields
        private bool isDisposed;
        /// <summary>
        /// The flag starts false, is set only by Initialize, and is never reset, not even by
        /// Dispose.
        /// </summary>
        private bool isInitialized;

        private AxisCollection axes;
        private IPendent pendent;

        private string configName;
        private short configMajorVersion;
        private short configMinorVersion;
        #endregion
    }

}
