using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Extensions;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// Provides functionality to manage a Comotion CAN Bus controller.
    /// </summary>
    public class ComotionController : AbstractController
    {
        #region Constants

        private const string ExistingErrorActionKey = "ExistingErrorAction";
        private const ExistingErrorStartupOption ExistingErrorActionDefaultValue = ExistingErrorStartupOption.SoftwareControl;
        private const string EStopRecoveryTimeoutKey = "EStopRecoveryTimeout";
        private const int EStopRecoveryTimeoutDefaultValue = 15000;

        #endregion

        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(ComotionController));
        private readonly List<Fault> activeFaults;
        private bool pendentIsInitialized;
        private readonly int eStopRecoveryTimeout;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ComotionController"/> class.
        /// </summary>
        /// <param name="section">The configuration section.</param>
        /// <exception cref="ArgumentNullException" />
        public ComotionController(ConfigurationSection section)
        {
            //Check for valid args
            if (section.IsNull())
            {
                throw new ArgumentNullException("section");
            }

            activeFaults = new List<Fault>();

            ExistingErrorStartupOption errorAction = (ExistingErrorStartupOption)section.GetValue(ExistingErrorActionKey, typeof(ExistingErrorStartupOption), ExistingErrorActionDefaultValue);
            if (errorAction == ExistingErrorStartupOption.None)
            {
                errorAction = ExistingErrorStartupOption.SoftwareControl;
            }

            eStopRecoveryTimeout = section.GetValue(EStopRecoveryTimeoutKey, EStopRecoveryTimeoutDefaultValue);
            if (eStopRecoveryTimeout <= 0)
            {
                eStopRecoveryTimeout = EStopRecoveryTimeoutDefaultValue;
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Register error action: {0}", errorAction);
            }

            //Register with the existing error startup manager
            ExistingErrorStartupManager.AddController(this, errorAction);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="ComotionController"/> class is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposeManaged"></param>
        protected override void Dispose(bool disposeManaged)
        {
            base.Dispose(disposeManaged);

            //Unregister component from the existing error startup manager
            ExistingErrorStartupManager.RemoveController(this);
        }

        /// <summary>
        /// Gets an <see cref="IMotion"/> object associated with the controller.
        /// </summary>
        /// <returns>An <see cref="IMotion"/> object associated with the controller.</returns>
        /// <exception cref="NotImplementedException"/>
        public override IMotion GetMotion()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Initializes the controller.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The component has already been initialized.</exception>
        public override void Initialize()
        {
            base.Initialize();

            //Ensure we haven't already got the pendent's initialized state
            if (pendentIsInitialized == false)
            {
                //Check whether pendent is initialized
                //This is necessary as the Pendent setter is not called by the Controller's default constructor.
                if (Pendent != null && Pendent.IsInitialized == true)
                {
                    RegisterInitialized(Pendent);
                    pendentIsInitialized = true;
                }
            }
        }

        /// <summary>
        /// Called when the <see cref="Pendent"/> property changes.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected override void OnPendentChanged(IPendent oldValue, IPendent newValue)
        {
            Unregister(oldValue);

            //Register pendent
            RegisterAlways(newValue);
            pendentIsInitialized = (newValue != null) ? newValue.IsInitialized : false;

            if (pendentIsInitialized == true)
            {
                RegisterInitialized(newValue);
            }
            else
            {
                CanPendent pendent = newValue as CanPendent;
                if (pendent != null)
                {
                    bool autoClearInitialErrors = ExistingErrorStartupManager.AutoClearErrors(this);
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Setting joystick auto clear to {0}", autoClearInitialErrors);
                    }

                    foreach (Joystick joystick in pendent.JoystickDevices)
                    {
                        joystick.AutoClearInitialErrors = autoClearInitialErrors;
                    }
                }
            }
        }

        /// <summary>
        /// Raised when a CAN error is added to a <see cref="ComotionController.Pendent"/>.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event's args.</param>
        private void OnErrorAdded(object sender, CanErrorEventArgs e)
        {
            //Convert error to fault
            Fault fault = CanErrorConverter.ErrorToFault(e.Error.ErrorCode);

            //We only want to raise an event if the fault has changed
            bool addedNew;
            lock (((ICollection)activeFaults).SyncRoot)
            {
                addedNew = (activeFaults.Contains(fault) == false);
                activeFaults.Add(fault);
            }

            //NOTE: We MUST run this in another thread
            // If we don't, we could hang if the calling thread has locked a resource
            ThreadPool.QueueUserWorkItem((state) =>
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("OnErrorAdded - Error Code: {0}", e.Error.ErrorCode);
                }

                bool stillActive;
                lock (((ICollection)activeFaults).SyncRoot)
                {
                    stillActive = activeFaults.Contains(fault);
                }

                if (addedNew == true && stillActive == true)
                {
                    //Raise fault event
                    FaultEventArgs fea = new FaultEventArgs(fault);

                    try
                    {
                        //This can pass around a few assemblies, so expect a few exceptions
                        OnFault(fea);
                    }
                    catch (Exception ex)
                    {
                        //Ignore exceptions due to event subscriber
                        if (log.IsWarnEnabled)
                        {
                            string text = "Exception raising Fault event - ignoring exception";
                            log.Warn(ExceptionFormatter.FormatDescription(text, ex), ex); //**Intentionally writing exception trace twice for easier viewing in logs with limited horizontal readability.
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Raised when a CAN error is removed from a <see cref="ComotionController.Pendent"/>.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event's args.</param>
        private void OnErrorRemoved(object sender, CanErrorEventArgs e)
        {
            //Convert error to fault
            Fault fault = CanErrorConverter.ErrorToFault(e.Error.ErrorCode);

            lock (((ICollection)activeFaults).SyncRoot)
            {
                activeFaults.Remove(fault);
            }

            //NOTE: We MUST run this in another thread
            // If we don't, we could hang if the calling thread has locked a resource
            ThreadPool.QueueUserWorkItem((state) =>
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("OnErrorRemoved - Error Code: {0}", e.Error.ErrorCode);
                }

                if (fault == Interfaces.Fault.EmergencyStop)
                {
                    //Wait until all axes are out of the initializing state b4 proceeding
                    CanPendent canPendent = Pendent as CanPendent;
                    if (canPendent != null && canPendent.JoystickDevices.Count > 0)
                    {
                        DateTime start = DateTime.Now;
                        ReadOnlyCollection<Joystick> joysticks = canPendent.JoystickDevices;

                        //Wait for all joysticks to be initialized up to the timeout
                        bool allAxesInitialized;
                        TimeSpan elapsedSpan;
                        do
                        {
                            //Check whether all axes on all joysticks are initialized
                            allAxesInitialized = true;
                            for (int i = 0; i < joysticks.Count && allAxesInitialized != false; i++)
                            {
                                allAxesInitialized &= joysticks[i].AllDrivesInitialized();
                            }

                            //Check how long we've waited
                            elapsedSpan = DateTime.Now - start;

                            //If not all drives are initialized, sleep for 0.1 second b4 trying again
                            if (!allAxesInitialized)
                            {
                                Thread.Sleep(100);
                            }
                        } while (!allAxesInitialized && elapsedSpan.TotalMilliseconds < eStopRecoveryTimeout);

                        if (log.IsDebugEnabled)
                        {
                            if (allAxesInitialized) log.Debug("All axes initialized, proceeding with clearing of E-Stop fault");
                            else if (elapsedSpan.TotalMilliseconds >= eStopRecoveryTimeout) log.Debug("One or more drives are still not initialized, proceeding with clearing of E-Stop fault");
                        }
                    }
                }

                if (log.IsDebugEnabled && fault == Interfaces.Fault.EmergencyStop)
                {
                    log.Debug("Preparing to remove fault");
                }

                //We only want to raise an event if the fault has changed
                bool removedExisting;
                lock (((ICollection)activeFaults).SyncRoot)
                {
                    removedExisting = (activeFaults.Contains(fault) == false);
                }

                if (log.IsDebugEnabled && fault == Interfaces.Fault.EmergencyStop)
                {
                    log.DebugFormat("Fault removed, raising event = {0}", removedExisting);
                }

                if (removedExisting == true)
                {
                    //Raise fault cleared event
                    FaultEventArgs fea = new FaultEventArgs(fault);

                    try
                    {
                        if (log.IsDebugEnabled && fault == Interfaces.Fault.EmergencyStop) log.Debug("Raising fault cleared event");
                        OnFaultCleared(fea);
                        if (log.IsDebugEnabled && fault == Interfaces.Fault.EmergencyStop) log.Debug("Fault cleared event raised successfully");
                    }
                    catch (Exception ex)
                    {
                        //Ignore exceptions due to event subscriber
                        if (log.IsWarnEnabled)
                        {
                            string text = "Exception raising FaultCleared event -ignoring exception";
                            log.Warn(ExceptionFormatter.FormatDescription(text, ex), ex); //**Intentionally writing exception trace twice for easier viewing in logs with limited horizontal readability.
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Raised when a pendent confirms initialization.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event's args.</param>
        private void OnPendentInitializeConfirmation(object sender, InitializeConfirmationEventArgs e)
        {
            OnInitializeConfirmation(e);
        }

        /// <summary>
        /// Registers for CAN errors that have already occurred to the specified joystick.
        /// </summary>
        /// <param name="item">The item to register for events on.</param>
        private void Register(Joystick item)
        {
            //Check for a valid item
            if (item.IsNull() || item.ErrorTracker.IsNull())
            {
                return;
            }

            ICanErrorTracker tracker = item.ErrorTracker;
            if (tracker != null)
            {
                //Register for errors added/removed events
                tracker.ErrorAdded += OnErrorAdded;
                tracker.ErrorRemoved += OnErrorRemoved;

                //Fire off event handlers for existing errors
                foreach (ICanError error in tracker.Errors)
                {
                    CanErrorEventArgs args = new CanErrorEventArgs(error);
                    OnErrorAdded(tracker, args);
                }
            }
        }

        /// <summary>
        /// Registers the pendent before we know if it is initialized.
        /// </summary>
        /// <param name="pendent">The pendent to register.</param>
        private void RegisterAlways(IPendent pendent)
        {
            CanPendent nsPendent = pendent as CanPendent;
            if (nsPendent != null)
            {
                nsPendent.InitializeConfirmation += OnPendentInitializeConfirmation;
            }
        }

        /// <summary>
        /// Registers the pendent after it is initialized.
        /// </summary>
        /// <param name="pendent">The pendent to register.</param>
        private void RegisterInitialized(IPendent pendent)
        {
            CanPendent nsPendent = pendent as CanPendent;
            if (nsPendent != null)
            {
                foreach (Joystick joystick in nsPendent.JoystickDevices)
                {
                    Register(joystick);
                }
            }
        }

        /// <summary>
        /// Unregisters from CAN errors that have already occurred to the specified joystick.
        /// </summary>
        /// <param name="item">The item to unregister from events on.</param>
        private void Unregister(Joystick item)
        {
            //Check for a valid item
            if (item.IsNull() || item.ErrorTracker.IsNull())
            {
                return;
            }

            ICanErrorTracker tracker = item.ErrorTracker;
            if (tracker != null)
            {
                //Unregister for errors added/removed events
                tracker.ErrorAdded -= OnErrorAdded;
                tracker.ErrorRemoved -= OnErrorRemoved;

                //Fire off event handlers for existing errors
                foreach (ICanError error in tracker.Errors)
                {
                    CanErrorEventArgs args = new CanErrorEventArgs(error);
                    OnErrorRemoved(tracker, args);
                }
            }
        }

        /// <summary>
        /// Unregisters the pendent.
        /// </summary>
        /// <param name="pendent">The pendent to unregister.</param>
        private void Unregister(IPendent pendent)
        {
            CanPendent nsPendent = pendent as CanPendent;
            if (nsPendent != null)
            {
                nsPendent.InitializeConfirmation -= OnPendentInitializeConfirmation;

                foreach (Joystick joystick in nsPendent.JoystickDevices)
                {
                    Unregister(joystick);
                }
            }
        }

        #endregion
    }
}
