/*
 * Builds a pendant out of a set of joysticks. Every joystick button becomes a pendant button, and
 * for each CanJoystick every control-mode direction mapping is matched against the system's
 * hardware devices to make a pendant axis tied to a motion axis. The constructor stores the
 * joysticks and subscribes to the initialize-confirmation events of their underlying devices.
 * Initialize must then run to tear down and rebuild the axes and buttons and to apply the
 * enable-on-initialize setting. Enabling passes down from the devices to the joysticks, axes and
 * buttons, while axes report their own changes back through AxisEnableChange. Start-up problems
 * reported by a device are translated into this layer's categories, offered to subscribers, and
 * the answer is written back to that device.
 */
namespace Ellalin.Metrology.Motion.Can
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using  Ellalin.Metrology.Instrument.Interfaces.Component;
    using Ellalin.Metrology.Motion.Interfaces;
    using Ellalin.Metrology.Can;
    using Ellalin.Metrology.Can.Device;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Logging;


    
    /// <summary>Provides the organization of axes and buttons for a pendent motion device.</summary>
    public class CanPendent : IPendent, IDisposable
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CanPendent"/> class.
        /// </summary>
        /// <param name="joysticks">A list of joysticks to be incorporated into the pendent.</param>
        /// <param name="enabledOnInitialize">Determines if the device should automatically be enabled if initialized.</param>
        /// <param name="devices">A list of hardware devices in the system.</param>
        public CanPendent(IJoystick[]  joysticks, bool enabledOnInitialize, HardwareDeviceCollection devices)
        {
            // Both arguments are checked before any field is assigned, so a null argument leaves
            // no half-built pendant with live event subscriptions.
            if (joysticks == null)
            {
            throw new ArgumentNullException("joysticks");
            }

            if (devices == null)
            {
            throw new ArgumentNullException("devices");
            }
            this.axes=new PendentAxisCollection();
            this.buttons=new PendentButtonCollection();
            this.enabledOnInitialize = enabledOnInitialize;
            // The caller's array is kept by reference, not copied, so later changes to its
            // elements are seen by Initialize and by the IsEnabled setter.
            this.joysticks = joysticks;
            this.joystickDeviceList = new List<Ellalin.Metrology.Can.Device.Joystick>();
            this.devices = devices;
            // This runs last so that every field it touches is already set. Subscribing here,
            // rather than in Initialize, lets a joystick that starts itself early still reach
            // OnJoystickInitializeConfirmation.
            FillJoystickDeviceList();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets a reference to a read-only collection of the joystick devices contained in the pendent
        /// </summary>
        public ReadOnlyCollection<Ellalin.Metrology.Can.Device.Joystick> JoystickDevices
        {
            get
            {
                // The wrapper is created once and is a live view over joystickDeviceList. That
                // list is always cleared and refilled in place, never replaced, so the same
                // wrapper reflects every later refill done by Initialize.
                if (this.readonlyJoystickDeviceList == null)
                {
                    this.readonlyJoystickDeviceList = new ReadOnlyCollection<Ellalin.Metrology.Can.Device.Joystick>(this.joystickDeviceList);
                }

                return this.readonlyJoystickDeviceList;
            }
        }
        #endregion Properties

        /// <summary>
        /// This is used when one or more axes change their enable states to update the enable state of the pendent itself.
        /// </summary>
        internal void AxisEnableChange()
        {
            // Only the axis-derived flag is recomputed here; isEnabled is left alone. IsEnabled
            // therefore reads true while any single axis is enabled, and no EnableChanged event is
            // raised from this path.
            partialEnabled = false;
            // The loop ends at the first enabled axis. For example, with axis states false, true,
            // false it stops after index 1 with partialEnabled true. With no axes at all the flag
            // stays false.
            for (int i = 0; i < axes.Count && !partialEnabled; i++)
            {
                IPendentAxis axis = axes[i];
                partialEnabled |= axis.IsEnabled;
            }
        }

        /// <summary>
        /// Clears the pendent items for re-initialization to occur.  All axes and buttons will be disposed.
        /// </summary>
        private void ClearForInitialize()
        {
            // Handlers are removed before the list is cleared; otherwise the later refill would
            // subscribe the same devices a second time and each confirmation would be handled
            // twice.
            foreach (Ellalin.Metrology.Can.Device.Joystick device in joystickDeviceList)
            {
                device.InitializeConfirmation -= this.OnJoystickInitializeConfirmation;
            }

            joystickDeviceList.Clear();

            // Each axis and button is disposed before its collection is cleared, so the previous
            // build's objects are released before CreatePendentAxes and CreatePendentButtons make
            // new ones.
            for (int i = axes.Count - 1; i >= 0; i--)
            {
                axes[i].Dispose();
            }

            axes.Clear();

            for (int i = buttons.Count - 1; i >= 0; i--)
            {
                buttons[i].Dispose();
            }

            buttons.Clear();
        }

        #region CreatePendentAxes
        /// <summary>
        /// Walks through the joystick mappings to create all of the axes
        /// for the pendent.
        /// </summary>
        /// <param name="joystick">The CAN joystick.</param>
        private void CreatePendentAxes(CanJoystick joystick)
        {
            // The mapping is keyed by control mode, so one joystick direction can produce a
            // separate pendant axis under each mode. For example, two modes that both map the same
            // direction to axis 3 yield two pendant axes sharing one joystick axis and one motion
            // axis.
            Dictionary<Ellalin.Metrology.Can.Device.Joystick.ControlMode, JoystickDirectionAxisMappingCollection> joystickMapping = joystick.Joystick.JoystickMapping;

            foreach (KeyValuePair<Ellalin.Metrology.Can.Device.Joystick.ControlMode, JoystickDirectionAxisMappingCollection> kvp in joystickMapping)
            {
                foreach (Ellalin.Metrology.Can.Device.Joystick.JoystickDirectionAxisMapping mapping in kvp.Value)
                {
                    byte axisIdentifier = mapping.Axis;
                    // An axis identifier of zero marks a mapping with no motion axis. Such a
                    // mapping is skipped, and nothing is created for it.
                    if (axisIdentifier == 0)
                    {
                        // The debug check avoids building the enum strings when debug logging is
                        // off.
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("No axis for button {0} and direction {1}",
                                    GetEnumString(kvp.Key), GetEnumString(mapping.Direction));
                        }

                        continue;
                    }

                    CanJoystickAxis canJoystickAxis = null;
                    // The joystick axis is found by comparing its Id with the numeric value of the
                    // mapped direction. If no axis matches, the mapping is logged and skipped.
                    for (int i = 0; i < joystick.Axes.Count; i++)
                    {
                        if (joystick.Axes[i].Id == (int)mapping.Direction)
                        {
                            canJoystickAxis = joystick.Axes[i];
                            break;
                        }
                    }

                    if (canJoystickAxis == null)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Cannot find joystick for direction {0}",
                                GetEnumString(mapping.Direction));
                        }

                        continue;
                    }

                    IAxis iaxis = null;
                    // The search goes on past a device whose id matches but which is not an IAxis,
                    // and stops only at the first matching device that is one. If no matching
                    // device is an IAxis, iaxis stays null and the mapping is skipped below.
                    foreach (IHardwareDevice device in devices)
                    {
                        if (device.DeviceId == axisIdentifier)
                        {
                            iaxis = device as IAxis;
                            if (iaxis != null)
                            {
                                break;
                            }
                            else
                            {
                                if (log.IsInfoEnabled)
                                {
                                    log.InfoFormat("The Axis ID \"{0}\" is not a valid IAxis device", 
                                        axisIdentifier.ToString(CultureInfo.CurrentCulture));
                                }
                            }
                        }
                    }

                    if (iaxis == null)
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.InfoFormat("The Axis ID \"{0}\" could not be found or was not valid", 
                                axisIdentifier.ToString(CultureInfo.CurrentCulture));
                        }

                        continue;
                    }

                    // The pendant axis receives this pendant as its owner, which lets the axis
                    // call AxisEnableChange when its own enable state changes.
                    CanPendentAxis pendentAxis = new CanPendentAxis(iaxis, canJoystickAxis, 
                        mapping.AxisIndex, this);

                    // The label is copied from the motion axis before Initialize is called, and
                    // the axis is added to the collection only after it has initialized without
                    // throwing.
                    pendentAxis.Label = iaxis.Label;
                    pendentAxis.Initialize();
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Adding pendent axis - {0}",
                            ((IPendentAxis)pendentAxis).Label);
                    }

                    axes.Add(pendentAxis);
                }
            }
        }
        #endregion CreatePendentAxes

        #region CreatePendentButtons
        /// <summary>
        /// Walks through the joystick buttons to create all of the buttons
        /// for the pendent.
        /// </summary>
        /// <param name="joystick">The Joystick to create button for.</param>
        private void CreatePendentButtons(IJoystick joystick)
        {
            // This runs for every joystick, CanJoystick or not. Each joystick button gets its own
            // pendant button that wraps it in a one-element array, so no pendant button here ever
            // combines several joystick buttons.
            foreach (IJoystickButton joystickButton in joystick.Buttons)
            {
                CanPendentButton pendentButton = new CanPendentButton(new IJoystickButton[] { joystickButton });
                pendentButton.Key = joystickButton.Key;
                pendentButton.Label = joystickButton.Label;
                pendentButton.Initialize();
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Adding pendent button - {0}",
                        pendentButton.Label);
                }

                buttons.Add(pendentButton);
            }
        }
        #endregion CreatePendentButtons

        /// <summary>
        /// Fills the joystick device list based on the pendent joysticks.
        /// </summary>
        private void FillJoystickDeviceList()
        {
            // Old subscriptions are removed first so that a repeated call does not leave duplicate
            // handlers on the same device.
            foreach (Ellalin.Metrology.Can.Device.Joystick device in this.joystickDeviceList)
            {
                device.InitializeConfirmation -= this.OnJoystickInitializeConfirmation;
            }

            this.joystickDeviceList.Clear();

            foreach (IJoystick physicalJoystick in this.joysticks)
            {
                // Only a CanJoystick exposes an underlying device, and that device is what gets
                // collected here.
                CanJoystick canJoystick = physicalJoystick as CanJoystick;
                if (canJoystick != null)
                {
                    this.joystickDeviceList.Add(canJoystick.Joystick);
                }
                else
                {
                    // Mixing joystick types is not handled; no devices are listed then.
                    this.joystickDeviceList.Clear();
                    // Any joystick that is not a CanJoystick empties the list and stops the walk.
                    // For example, a CanJoystick, another CanJoystick and then some other joystick
                    // type produce an empty list. No device events are then subscribed, and the
                    // IsEnabled setter skips the device-level steps.
                    break;
                }
            }

            // Subscribing happens only after the list is final, so a list emptied above leaves no
            // handlers attached.
            foreach (Ellalin.Metrology.Can.Device.Joystick device in this.joystickDeviceList)
            {
                device.InitializeConfirmation += this.OnJoystickInitializeConfirmation;
            }
        }

        #region GetEnumString
        /// <summary>
        /// Gets a string for the unqualified enum.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>the string that is registered with the enum.</returns>
        private static string GetEnumString(Ellalin.Metrology.Can.Device.Joystick.ControlMode value)
        {
            // Both overloads exist only to format enum values for the debug messages in
            // CreatePendentAxes.
            return EnumUtil.ToString(value);
        }

        /// <summary>
        /// Gets a string for the unqualified enum.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>the string that is registered with the enum.</returns>
        private static string GetEnumString(Ellalin.Metrology.Can.Device.Joystick.JoystickDirection value)
        {
            return EnumUtil.ToString(value);
        }
        #endregion GetEnumString

        #region CanJoystick Initialize Events

        /// <summary>
        /// Fired when an error is encountered when a joystick is initializing that has a high level
        /// method of handling.
        /// 
        /// If the target of the event can handle the error, it will need to subscribe
        /// during construction as joysticks can be automatically initialized before
        /// this class even has it.
        /// </summary>
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        /// <summary>
        /// Called when the joystick encounters an error during initialization
        /// </summary>
        /// <param name="sender">The caller of the event.</param>
        /// <param name="e">The event args being passed in.</param>
        private void OnJoystickInitializeConfirmation(object sender, EventArgs e)
        {
            // A sender that is not a device is ignored, and no response is written back anywhere.
            Ellalin.Metrology.Can.Device.Joystick joystickDevice = sender as Ellalin.Metrology.Can.Device.Joystick;
            if(joystickDevice == null)
            {
                return;
            }

            // All we want is the mapping down to the high level defaults,
            // the easiest thing is just to copy them.

            InitializeErrorCategory category;
            // The device's categories are copied onto this layer's own enum. Any device category
            // other than the two listed is reported to subscribers as Unknown.
            switch(joystickDevice.InitErrorCategory)
            {
                case Ellalin.Metrology.Can.Device.Joystick.InitializeErrorCategory.KeyNotFound:
                    category = InitializeErrorCategory.KeyNotFound;
                    break;
                case Ellalin.Metrology.Can.Device.Joystick.InitializeErrorCategory.NotEnabled:
                    category = InitializeErrorCategory.NotEnabled;
                    break;
                default:
                    category = InitializeErrorCategory.Unknown;
                    break;
            }

            InitializeConfirmationEventArgs args = new InitializeConfirmationEventArgs(category);
            // Subscribers run synchronously and share one args object. Whatever Response the last
            // handler leaves is the value read back below.
            this.OnInitializeConfirmation(args);

            // The answer is written back onto the device that raised the event. Any response other
            // than the two explicit ones, including the case with no subscribers, becomes
            // Unhandled on the device.
            switch(args.Response)
            {
                case InitializeErrorResponse.AllowInitialize:
                    joystickDevice.InitErrorResponse = Ellalin.Metrology.Can.Device.Joystick.InitializeErrorResponse.AllowInitialize;
                    break;
                case InitializeErrorResponse.FailInitialize:
                    joystickDevice.InitErrorResponse = Ellalin.Metrology.Can.Device.Joystick.InitializeErrorResponse.FailInitialize;
                    break;
                default:
                    joystickDevice.InitErrorResponse = Ellalin.Metrology.Can.Device.Joystick.InitializeErrorResponse.Unhandled;
                    break;
            }
        }

        /// <summary>
        /// Fires the event that sends information out about the joystick.
        /// </summary>
        /// <param name="e">the arguments describing the joystick information.</param>
        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate being invoked.
            EventHandler<InitializeConfirmationEventArgs> handler = this.InitializeConfirmation;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion CanJoystick Initialize Events
        #region PrivateFields

        /// <summary>
        /// Pendent axes backing field.
        /// </summary>
        private PendentAxisCollection axes;

        /// <summary>
        /// Pendent buttons backing field.
        /// </summary>
        private PendentButtonCollection buttons;

        /// <summary>
        /// Whether the device is enabled.
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// This is used to determine if a device is partially enabled,
        /// and is based upon the axes themselves.
        /// </summary>
        private bool partialEnabled;

        /// <summary>
        /// Whether the device is initialized.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Whether the device should be enabled upon initialize.
        /// </summary>
        private readonly bool enabledOnInitialize;

        /// <summary>
        /// The joysticks incorporated into the pendent.
        /// </summary>
        private IJoystick[] joysticks;

        /// <summary>
        /// A list of can joystick devices.
        /// </summary>
        private List<Ellalin.Metrology.Can.Device.Joystick> joystickDeviceList;

        /// <summary>
        /// A list of read-only joystick devices.
        /// </summary>
        private ReadOnlyCollection<Ellalin.Metrology.Can.Device.Joystick> readonlyJoystickDeviceList;

        /// <summary>
        /// The list of devices in the whole system
        /// </summary>
        private readonly HardwareDeviceCollection devices;

        /// <summary>
        /// The logging class used for logging messages to the application log(s).
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CanPendent));
        #endregion PrivateFields

        #region EnableChanged Event

        /// <summary>
        /// Triggers when the pendent device becomes enabled or disabled.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<bool>> EnableChanged;

        #endregion EnableChanged Event
        #region OnMotionEnabled

        /// <summary>
        /// Fires the event that sends information out about a pendent device being enabled or disabled.
        /// </summary>
        /// <param name="e">Event args describing the change in whether motion is enabled.</param>
        protected void OnEnableChanged(ValueChangedEventArgs<bool> e)
        {
            // Same local-copy pattern as OnInitializeConfirmation.
            EventHandler<ValueChangedEventArgs<bool>> handler = this.EnableChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion OnMotionEnabled
        #region Properties

        /// <summary>
        /// Gets the axes that need communication marked for the device.
        /// </summary>
        public PendentAxisCollection Axes
        {
            get
            {
                return axes;
            }
        }


        /// <summary>
        /// Gets the buttons attached to the pendent.
        /// </summary>
        public PendentButtonCollection Buttons
        {
            get
            {
                return buttons;
            }
        }

        /// <summary>
        /// Gets or sets whether the device allows for motion communication.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // The pendant reports enabled when it was switched on as a whole, or when
                // AxisEnableChange found at least one enabled axis.
                return isEnabled || partialEnabled;
            }
            set
            {
                // The comparison is against isEnabled alone, not the combined getter. Setting the
                // current isEnabled value again does nothing and raises no event.
                if (isEnabled != value)
                {
                    isEnabled = value;
                    // partialEnabled is set to the same value so the getter agrees with the new
                    // state before the axes change one by one.
                    partialEnabled = value;
                    try
                    {
                        // The cascade runs in a fixed order: underlying devices, then joysticks,
                        // then pendant axes, then pendant buttons. While it runs, each device's
                        // IgnoreAxisJoystickEnables flag is set to true.
                        foreach (Ellalin.Metrology.Can.Device.Joystick joystick in this.joystickDeviceList)
                        {
                            joystick.SetJoystickEnabled(isEnabled);
                            joystick.IgnoreAxisJoystickEnables = true;
                        }

                        foreach (IJoystick joystick in this.joysticks)
                        {
                            joystick.IsEnabled = isEnabled;
                        }

                        foreach (IPendentAxis pendentAxis in axes)
                        {
                            pendentAxis.IsEnabled = isEnabled;
                        }

                        foreach (IPendentButton pendentButton in buttons)
                        {
                            pendentButton.IsEnabled = isEnabled;
                        }
                    }
                    finally
                    {
                        // The finally block resets the flag on every device even when a step above
                        // throws. In that case the exception propagates after the reset and
                        // EnableChanged is not raised, although isEnabled already holds the new
                        // value.
                        foreach (Ellalin.Metrology.Can.Device.Joystick joystick in this.joystickDeviceList)
                        {
                            joystick.IgnoreAxisJoystickEnables = false;
                        }
                    }

                    // The old value is taken as the opposite of the new one, which holds because
                    // this block runs only when the value actually changed.
                    ValueChangedEventArgs<bool> e = new ValueChangedEventArgs<bool>(!isEnabled, isEnabled);
                    OnEnableChanged(e);
                }
            }
        }

        /// <summary>
        /// Gets whether the device is initialized.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return isInitialized;
            }
        }

        /// <summary>
        /// Gets whether the device should be enabled upon initialize.
        /// </summary>
        public bool EnabledOnInitialize
        {
            get
            {
                return enabledOnInitialize;
            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// Sets up the device for use.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Rebuilding from scratch makes Initialize repeatable: previous axes and buttons
                // are disposed and device subscriptions are renewed before anything new is
                // created.
                ClearForInitialize();

                FillJoystickDeviceList();
                foreach (IJoystick joystick in joysticks)
                {
                    // Each joystick is initialized before its buttons and axes are built from it.
                    // Start-up confirmations raised during this call are handled by the
                    // subscriptions that FillJoystickDeviceList has just made.
                    joystick.Initialize();
                    CreatePendentButtons(joystick);
                    CanJoystick canJoystick = joystick as CanJoystick;
                    // Joysticks of another type still get their buttons, but they get no pendant
                    // axes, because only a CanJoystick carries a direction-to-axis mapping.
                    if (canJoystick == null)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("The joystick is not a CanJoystick, skipping pendent axes");
                        }

                        continue;
                    }
                    
                    CreatePendentAxes(canJoystick);
                }

                // The whole inventory dump is skipped unless debug logging is on.
                if (log.IsDebugEnabled)
                {
                    log.Debug("The pendent has the following items...");
                    foreach (IJoystick joystickDevice in joysticks)
                    {
                        log.DebugFormat("\tJoystick - {0}", joystickDevice.Label);
                    }

                    foreach (IPendentAxis pendentAxis in axes)
                    {
                        log.DebugFormat("\tPendent Axis - {0} <--> Motion Axis {1}",
                            pendentAxis.Label, (pendentAxis.MotionAxis == null) ? "null" : pendentAxis.MotionAxis.Label);
                    }

                    foreach (IPendentButton pendentButton in buttons)
                    {
                        log.DebugFormat("\tPendent Button - {0}", pendentButton.Label);
                        foreach (IJoystickButton button in pendentButton.JoystickButtons)
                        {
                            log.DebugFormat("\t\tJoystick Button - {0}", button.Label);
                        }
                    }
                }

                // isInitialized is set only after every joystick, axis and button was built
                // without an exception, and before the enable setting is applied.
                isInitialized = true;

                // This goes through the IsEnabled setter, so the cascade and EnableChanged happen
                // only when enabledOnInitialize differs from the current isEnabled.
                IsEnabled = enabledOnInitialize;
            }
            catch (Exception ex)
            {
                // An exception from any step is written only to the debug log and is not rethrown.
                // isInitialized is cleared, and the axes and buttons hold whatever was built
                // before the failure.
                isInitialized = false;
                if (log.IsDebugEnabled)
                {
                    string msg = ExceptionFormatter.FormatDescription(ex);
                    log.Debug(msg);
                }
            }
        }
        #endregion Methods
        #region IDisposable Members
        /// <summary>
        /// Disposes of the managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because this class holds only managed objects, and all of
            // them are released in Dispose(bool).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called by <see cref="Dispose()"/>.
        /// </summary>
        /// <param name="disposeManaged">Whether to dispose managed objects.</param>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (disposeManaged)
            {
                // The null checks let a second Dispose call pass through without touching
                // anything. After disposal, Axes and Buttons return null.
                if (axes != null)
                {
                    // Every axis and button is disposed before the reference to its collection is
                    // dropped.
                    for (int i = axes.Count - 1; i >= 0; i--)
                    {
                        axes[i].Dispose();
                    }

                    axes = null;
                }

                if (buttons != null)
                {
                    for (int i = buttons.Count - 1; i >= 0; i--)
                    {
                        buttons[i].Dispose();
                    }

                    buttons = null;
                }

                if (joystickDeviceList != null)
                {
                    foreach (Ellalin.Metrology.Can.Device.Joystick device in joystickDeviceList)
                    {
                        device.InitializeConfirmation -= this.OnJoystickInitializeConfirmation;
                    }
                }

                // Dropping these references leaves the IsEnabled setter and Initialize unusable
                // after disposal, because both walk these collections.
                joysticks = null;
                joystickDeviceList = null;
            }
        }
        #endregion IDisposable Members
    }
}
