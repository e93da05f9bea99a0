/*
 * Acts as a state container for one instrument's hardware. Subclasses supply the Initialize,
 * Start, Stop and Shutdown behavior, while device objects are attached from outside through
 * settable properties, and the collections are created here and only exposed through getters.
 * Hardware state lives in one private field that changes only through OnHardwareStateChanged,
 * which stores the new state and then notifies StateChanged subscribers, and does neither when the
 * state is unchanged. Disposal runs from either Dispose() or the finalizer into Dispose(bool),
 * where a lock and the isDisposed flag let only the first call mark the object disposed, while
 * later calls only trace.
 */
namespace Ellalin.Metrology.Hardware
{
    using Ellalin.Metrology.Can.Network;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Hardware.Automation;
    using Ellalin.Metrology.Hardware.Focus;
    using Ellalin.Metrology.Hardware.FrameGrabbing;
    using Ellalin.Metrology.Hardware.ImageMagnification;
    using Ellalin.Metrology.Hardware.LightSource;
    using Ellalin.Metrology.Hardware.RadiusScale;
    using Ellalin.Metrology.Hardware.Ramping;
    using Ellalin.Metrology.Hardware.RingSpot;
    using Ellalin.Metrology.Hardware.TemperatureSensor;
    using Ellalin.Metrology.Motion.Interfaces;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    using System;
    using Ellalin.Metrology.Hardware.FieldFlattening;
    using Ellalin.Metrology.Hardware.Ups;
    using Ellalin.Metrology.Hardware.PressureSensor;
    using Ellalin.Metrology.Hardware.IntensityMonitor;
    using Ellalin.Metrology.Hardware.Wand;

    /// <summary>
    /// Provides the ability to problem solve problems quicker and easier with a state container
    /// representing the logical climate for the instrumentation.
    /// </summary>
    /// <remarks>
    /// <para>This represents the key aspects of a single instrumentation without the use of a data store.
    /// Once the instrument is initialized, start off the application thread and the instrumentation will
    /// run in its own self contained environment.</para>
    /// <para>Thusly - the instrument hosts being part of the State within the Core/Framework
    /// of the Ellalin platform.  The state itself can be restricted from foreign processors by direct access.
    /// It is also considered part of the Threading state and must adher to a set threading
    /// standard which will ensure proper locking mechanisms are available to warrant state consistency.
    /// </para>
    /// <para>It can work either with many of the available resources or by itself with just one
    /// available resource.</para>
    /// </remarks>
    [Serializable]
    public abstract class InstrumentHardware : ConfigurableMbrObject, IDisposable
    {
        #region Private Members

        /// <summary>
        /// Stores the hardware information of the instrument.
        /// </summary>
        private HardwareInfo hardwareInfo = null;
        /// <summary>
        /// No property setter writes this field; only OnHardwareStateChanged does. Until the first
        /// differing state arrives there, State returns the default value of HardwareState.
        /// </summary>
        private HardwareState hardwareState;
        /// <summary>
        /// Static, so every instance shares one logger. The Debug and Trace calls below test
        /// IsDebugEnabled or IsTraceEnabled first, so message strings are only built when that
        /// level is on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(InstrumentHardware));

        /// <summary>
        /// Stores information about estimated CAN network from discovered device.
        /// </summary>
        private CanOpenNetwork canOpenNetwork = null;


        /// <summary>
        /// Logical representation of the <see cref="IAcquisitionSystem"/>
        /// </summary>
        private IAcquisitionSystem acquisitionSystem = null;

        /// <summary>
        /// Contains reference to the instruments <see cref="IController"/>
        /// </summary>
        private IController motionController = null;

        /// <summary>
        /// The single-device references from here on start null and are filled only through their
        /// property setters, so a consumer must check for null wherever a device may be absent.
        /// </summary>
        private RampManager rampManager = null;
        /// <summary>
        /// Created with the instance and never reassigned in this class, so LightSources is never
        /// null. The same holds for deviceCollection, wands and hardwareEvents below.
        /// </summary>
        private LightSourceCollection lightSources = new LightSourceCollection();
        private IZoomController zoomController = null;
        private IObjectiveController objectiveController = null;
        private IFocus focusDevice = null;
        private ILightIntensityMonitor intensityMonitor = null;
        private IApertureController autoApertureController = null;
        private IFieldStopController autoFieldStopController = null;
        private IFilterController autoFilterController = null;
        private UpsMonitor upsMonitor = null;
        private HardwareDeviceCollection deviceCollection = new HardwareDeviceCollection();
        private FieldFlattener fieldFlattener = null;
        private WandDeviceCollection wands = new WandDeviceCollection();
        private PressureSensorManager pressureSensorManager = null;
        private TemperatureSensorManager temperatureSensorManager = null;
        private IRingSpot ringSpotDevice = null;
        private IDmiEncoder dmiEncoder = null;
        private IRadiusScale radiusScale = null;
        private HardwareEventAggregator hardwareEvents = new HardwareEventAggregator();

        #endregion

        #region Abstract

        /// <summary>
        /// Signals the device to initialize programmatically and update the given extended state
        /// to the device.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Ignites the engine and activates the underlying hardware.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Extinguishes the engine and idles the underlying hardware.
        /// </summary>
        public abstract void Stop();

        /// <summary>
        /// Configures the line to its default state.
        /// Designed to heavily interact with the underlying firmware to set default values in any persistant memory.
        /// </summary>
        public abstract void Shutdown();

        #endregion

        #region Public Methods

        /// <summary>
        /// Ctor for a basic <see cref="InstrumentHardware"/> instance.
        /// </summary>
        protected InstrumentHardware()
        {

        }

        /// <summary>
        /// Ctor accepting ConfigurationSettings.
        /// </summary>
        protected InstrumentHardware(ConfigurationSettings settings)
            : this()
        {

        }

        /// <summary>
        /// Controls the power.
        /// </summary>
        public void SetPower(bool power)
        {
        }


        public void CheckStatus()
        {
        }


        public void Reset()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Event raised when the hardware device changes state.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnHardwareStateChanged(HardwareStateChangedEventArgs e)
        {
            // Comparing with the current State means two events in a row that carry the same state
            // raise StateChanged once, and the second one writes nothing and logs nothing. A null
            // e throws here, because e.State is read before any other check.
            if (State != e.State)
            {
                if (log.IsDebugEnabled)
                {
                    // Reads HardwareInformation.HardwareId, so with debug logging on,
                    // HardwareInformation must be set before the first state change, or this line
                    // throws.
                    string msg = string.Format("ID:{0} OnHardwareStateChanged - current: {1}, new: {2}",
                        HardwareInformation.HardwareId,
                        State,
                        e.State);
                    log.Debug(msg);
                }

                // Change the state without raising the property changed event
                hardwareState = e.State;

                // The field is already updated at this point, so a handler that reads State sees
                // the new value. The check is needed because raising an event with no subscribers
                // means calling a null delegate, which throws.
                if (StateChanged != null)
                {
                    // Handlers run synchronously on the caller's thread, with this instance as the
                    // sender. If a handler throws, the exception leaves this method after the
                    // state has already changed.
                    StateChanged(this, e);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Encapsulates Hardware state.
        /// </summary>
        public HardwareInfo HardwareInformation
        {
            // May return null, since hardwareInfo starts null and is only assigned through the
            // setter below.
            get { return hardwareInfo; }
            set { hardwareInfo = value; }
        }

        /// <summary>
        /// Gets the <see cref="State"/> of the instrumentation.
        /// </summary>
        /// <value>The <see cref="State"/> of the instrumentation.</value>
        public HardwareState State
        {
            // There is no setter. Derived classes change the state by calling
            // OnHardwareStateChanged, which keeps the field and the StateChanged notification
            // together.
            get { return hardwareState; }
        }

        /// <summary>
        /// This object provides event aggregation to configure custom events for entire Hardware session. 
        /// Here events are subscribed to and consumed by interested clients instead of instantiating
        /// objects again and again.
        /// </summary>
        public HardwareEventAggregator HardwareEvents
        {
            // One aggregator per instance, created with it, so all clients of this hardware
            // subscribe through the same object.
            get { return hardwareEvents; }
        }

        /// <summary>
        /// Gets or sets the can network.
        /// </summary>
        public CanOpenNetwork CanNetwork
        {
            get { return canOpenNetwork; }
            // Assigning replaces the stored reference. Nothing is done with the previous value and
            // no event is raised. The other settable device properties below behave the same way.
            set { canOpenNetwork = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IAcquisitionSystem"/> value for the instrumentation.
        /// </summary>
        [CLSCompliant(false)]
        public IAcquisitionSystem AcquisitionSystem
        {
            get { return acquisitionSystem; }
            set { acquisitionSystem = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IController"/> value for the instrumentation.
        /// </summary>
        public IController MotionController
        {
            get { return motionController; }
            set { motionController = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="RampManager"/> value for the instrumentation.
        /// </summary>
        public RampManager RampManager
        {
            get { return rampManager; }
            set { rampManager = value; }
        }

        /// <summary>
        /// Gets the <see cref="LightSourceCollection"/> value for the instrumentation.
        /// </summary>
        public LightSourceCollection LightSources
        {
            // Getter only, so callers add to or remove from this collection instead of replacing
            // it, and every caller works on the same instance.
            get { return lightSources; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ILightIntensityMonitor"/> value for the instrumentation.
        /// </summary>
        public ILightIntensityMonitor LightIntensityMonitor
        {
            get { return intensityMonitor; }
            set { intensityMonitor = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ZoomController"/> value for the instrumentation.
        /// </summary>
        public IZoomController ZoomController
        {
            get { return zoomController; }
            set { zoomController = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ObjectiveController"/> value for the instrumentation.
        /// </summary>
        public IObjectiveController ObjectiveController
        {
            get { return objectiveController; }
            set { objectiveController = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IFocus"/> value for the instrumentation.
        /// </summary>
        public IFocus FocusDevice
        {
            get { return focusDevice; }
            set { focusDevice = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IApertureController"/> value for the instrumentation.
        /// </summary>
        public IApertureController AutoApertureController
        {
            get { return autoApertureController; }
            set { autoApertureController = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IFieldStopController"/> value for the instrumentation.
        /// </summary>
        public IFieldStopController AutoFieldStopController
        {
            get { return autoFieldStopController; }
            set { autoFieldStopController = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IFilterController"/> value for the instrumentation.
        /// </summary>
        public IFilterController AutoFilterController
        {
            get { return autoFilterController; }
            set { autoFilterController = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="UpsMonitor"/> value for the instrumentation.
        /// </summary>
        public UpsMonitor UpsMonitor
        {
            get { return upsMonitor; }
            set { upsMonitor = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="FieldFlattener"/> value for the instrumentation.
        /// </summary>
        public FieldFlattener FieldFlattener
        {
            get { return fieldFlattener; }
            set { fieldFlattener = value; }
        }

        /// <summary>
        /// Gets the <see cref="WandDeviceCollection"/> value for the instrumentation.
        /// </summary>
        public WandDeviceCollection Wands
        {
            // Like LightSources, this returns the one collection created with the instance.
            // Changes made through it are seen by every other holder of the reference.
            get { return wands; }
        }

        /// <summary>
        /// Gets the <see cref="HardwareDeviceCollection"/> resource for the <see cref="InstrumentHardware"/>
        /// </summary>
        public HardwareDeviceCollection Devices
        {
            // Getter only. The collection is created with the instance and shared by all callers.
            get { return deviceCollection; }
        }

        /// <summary>
        /// Gets or sets the <see cref="PressureSensorManager"/> value for the instrumentation.
        /// </summary>
        public PressureSensorManager PressureSensorManager
        {
            get { return pressureSensorManager; }
            set { pressureSensorManager = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="TemperatureSensorManager"/> value for the instrumentation.
        /// </summary>
        public TemperatureSensorManager TemperatureSensorManager
        {
            get { return temperatureSensorManager; }
            set { temperatureSensorManager = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IRingSpot"/> value for the instrumentation.
        /// </summary>
        public IRingSpot RingSpotDevice
        {
            get { return ringSpotDevice; }
            set { ringSpotDevice = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IDmiEncoder"/> value for the instrumentation.
        /// </summary>
        [CLSCompliant(false)]
        public IDmiEncoder DmiEncoder
        {
            get { return dmiEncoder; }
            set { dmiEncoder = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IRadiusScale"/> value for the instrumentation.
        /// </summary>
        [CLSCompliant(false)]
        public IRadiusScale RadiusScaleController
        {
            get { return radiusScale; }
            set { radiusScale = value; }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when the Hardware device's state changes.
        /// </summary>
        public event EventHandler<HardwareStateChangedEventArgs> StateChanged;

        #endregion

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposeManagedResources">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposeManagedResources)
        {

            // Locking serializes the test and the write of isDisposed, so two concurrent Dispose
            // calls cannot both pass the check below. An override should call this base method so
            // the flag and tracing stay consistent.
            lock (this)
            {
                if (log.IsTraceEnabled)
                {
                    // Boolean formatting gives "Dispose: True" when the call comes from Dispose()
                    // and "Dispose: False" when it comes from the finalizer.
                    log.Trace("Dispose: " + disposeManagedResources);
                }

                // Only the first call of either kind takes this branch. Every later call falls to
                // the else branch.
                if (!this.isDisposed)
                {
                    if (log.IsTraceEnabled)
                    {
                        log.Trace("Resources not disposed.");
                    }

                    // True only on the Dispose() path. The finalizer passes false because, during
                    // finalization, other managed objects this one refers to may already have been
                    // finalized.
                    if (disposeManagedResources)
                    {
                        if (log.IsTraceEnabled)
                        {
                            log.Trace("Disposing of managed resources.");
                        }
                    }

                    // Set whether or not managed resources were requested, so a second Dispose()
                    // call only logs "Resources already disposed."
                    this.isDisposed = true;
                }
                else
                {
                    if (log.IsTraceEnabled)
                    {
                        log.Trace("Resources already disposed.");
                    }
                }
            }
        }

        /// <summary>
        /// Fully disposes the object.
        /// </summary>
        public void Dispose()
        {
            // Passes true so the managed branch runs, then suppresses finalization because the
            // work is already done. If Dispose(true) throws, SuppressFinalize is skipped, and the
            // finalizer will later call Dispose(false), which finds isDisposed still false only
            // when the throw came before the flag was set.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Starts false and only ever changes to true, inside the lock in Dispose(bool).
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Finalizes an instance of the InstrumentHardware class.
        /// </summary>
        ~InstrumentHardware()
        {
            // Runs on the finalizer thread only when Dispose() was never called, because Dispose()
            // suppresses finalization. Passing false skips the managed-resource branch.
            Dispose(false);
        }
    }
}
