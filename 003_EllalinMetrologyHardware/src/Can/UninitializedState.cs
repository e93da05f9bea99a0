/*
 * Drives the hardware out of its uninitialized state. Initialize runs every subsystem set-up in a
 * fixed order and only then swaps the hardware's state object for a PreOperationalState. Shutdown
 * moves straight to a ShutdownState, and Start and Stop throw. The state reaches all devices
 * through the shared CanHardware instance given to the constructor, so each step sees what earlier
 * steps added, such as cameras placed in Hardware.Devices. The CAN network is connected and
 * initialized before anything queries its nodes, and the bridge nodes are configured in one pass
 * before the ramp nodes are touched in a second.
 */
using System;
using System.Threading;

using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Hardware.FrameGrabbing;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Can
{
    /// <summary>   The uninitialized state of the hardware operations.  </summary>
    [Serializable]
    public class UninitializedState : CanHardwareState
    {
        /// <summary>   Initialises a new instance of the Ellalin.Metrology.Hardware.Can.UninitializedState
        ///             class.  </summary>
        ///
        /// <param name="hardware"> The hardware interface.  </param>
        public UninitializedState(CanHardware hardware)
            : base(hardware)
        {
        }

        /// <summary>   Initializes the subsystem.  </summary>
        public override void Initialize()
        {
            // now initialize the hardware
            PerformInitialize();

            // explicitly set the hardware state as weh should have everything we need to change state
            this.Hardware.SetHardwareState(new PreOperationalState(this.Hardware));
        }

        /// <summary>   Starts the subsystem.  </summary>
        public override void Start()
        {
            // Start and Stop are refused here; this state can only be left through Initialize,
            // which ends in PreOperationalState, or through Shutdown.
            throw new InvalidOperationException("Start not allowed in the uninitialized state.");
        }

        /// <summary>   Stops the subsystem.  </summary>
        public override void Stop()
        {
            throw new InvalidOperationException("Stop not allowed in the uninitialized state.");
        }

        /// <summary>   Shut down the subsystem.  </summary>
        public override void Shutdown()
        {
            // this is a valid operation
            this.Hardware.SetHardwareState(new ShutdownState(this.Hardware));
        }

        /// <summary> Performs all the subsystem initialization </summary>
        protected void PerformInitialize()
        {
            // If any step here throws, Initialize never reaches its SetHardwareState call, so the
            // hardware stays in the uninitialized state.
            InitializeCanNetwork();
            InitializeAcquisitionSystem();
            InitializeMotionController();
            InitializeRampManager();
            // set power mode operational on bridge nodes and wait for power supplies to start
            CanNodeCollection canNodes = this.Hardware.CanNetwork.GetCanNodes(127);
            // The node list comes from the network that InitializeCanNetwork connected and
            // initialized above, so this pass has to follow that call.
            foreach (CanNode node in canNodes)
            {
                if (node is EllalinCanBridgeNode)
                {
                    EllalinCanBridgeNode bridge = node as EllalinCanBridgeNode;
                    BridgeConfiguration config = bridge.GetBridgeConfigurationFromDevice();
                    // The digital-ramping flag is saved first because the next write clears the PI
                    // digital bit, and the second write restores it. For example, with ramping
                    // enabled the device first receives the bit as false, then as true together
                    // with trigger enable and trigger reset.
                    bool isDigitalRampingEnabled = config.IsDigitalRampingEnabled;
                    // Each Set call returns the updated configuration, so its result has to be
                    // reassigned to config before the register is written.
                    config = config.SetPiDigitalBit(false);
                    bridge.SetBridgeConfiguration(config.ConfigurationRegister);
                    config = config.SetPiDigitalBit(isDigitalRampingEnabled);
                    config = config.SetTriggerEnabled(true);
                    config = config.SetTriggerReset(true);
                    bridge.SetBridgeConfiguration(config.ConfigurationRegister);
                }
            }

            // This is a separate second pass, so every bridge is reconfigured before any ramp node
            // gets its start position.
            foreach (CanNode node in canNodes)
            {
                if (node is EllalinBridgeRampNode)
                {
                    EllalinBridgeRampNode ramp = node as EllalinBridgeRampNode;
                    ramp.SetPowfocStartPosition((uint)ramp.DefaultPowfocStartPosition);
                    // The pause follows each ramp node, so three ramp nodes add 1.5 seconds to
                    // initialization.
                    System.Threading.Thread.Sleep(500);
                }
            }

            // The optical, light, power and sensor devices are set up only after the bridges and
            // ramps above.
            InitializeZoomController();
            InitializeObjectiveController();
            InitializeAutoFilterController();
            InitializeAutoFieldStopController();
            InitializeAutoApertureController();
            InitializeLightSources();
            InitializeUps();
            InitializeTemperatureManager();
            InitializePressureManager();
            InitializeRingSpot();
        }

        #region Subsystem Initializations
        /// <summary>
        /// Every helper in this region skips a device that is null, so hardware that lacks a given
        /// device still initializes without error.
        /// </summary>
        private void InitializeCanNetwork()
        {
            // Initialize the CAN network first
            if (this.Hardware.CanNetwork != null)
            {
                this.Hardware.CanNetwork.Connect();
                this.Hardware.CanNetwork.Initialize();
            }
        }

        private void InitializeAcquisitionSystem()
        {
            // Now, initialize the frame grabber
            if (this.Hardware.AcquisitionSystem != null)
            {
                this.Hardware.AcquisitionSystem.Initialize();
                // Cameras are added to Hardware.Devices before the extensions run, so each
                // extension's SystemInitialized receives a device collection that already holds
                // them.
                CameraCollection cameras = this.Hardware.AcquisitionSystem.Cameras;
                foreach (Camera camera in cameras)
                    this.Hardware.Devices.Add(camera);

                // call extension initialize
                foreach (IAcquisitionSystemExtension extension in this.Hardware.AcquisitionSystem.SystemExtensions)
                {
                    extension.SystemInitialized(this.Hardware.AcquisitionSystem, this.Hardware.Devices);
                }
            }
        }

        private void InitializeMotionController()
        {
            // ReferenceEquals tests for null without invoking any == operator that the controller
            // type might overload.
            if (!object.ReferenceEquals(null, this.Hardware.MotionController))
                this.Hardware.MotionController.Initialize();
        }

        private void InitializeRampManager()
        {
            if (this.Hardware.RampManager != null)
                this.Hardware.RampManager.Initialize();
        }

        private void InitializeLightSources()
        {
            if (this.Hardware.LightSources != null)
            {
                foreach (LightSource.LightSource canLightSource in this.Hardware.LightSources)
                {
                    // Only controllers that implement IHardwareDevice are initialized; a source
                    // controller that does not is still enabled below if it is not null.
                    if (canLightSource.LightLevelController is IHardwareDevice)
                        (canLightSource.LightLevelController as IHardwareDevice).Initialize();

                    if (canLightSource.SourceController is IHardwareDevice)
                        (canLightSource.SourceController as IHardwareDevice).Initialize();

                    // Enable the light source (if the controller even supports this). It is the LSS and LSI boxes
                    // that really control these bits and the bridge boxes don't really do anything with them.
                    if (canLightSource.SourceController != null)
                        canLightSource.SourceController.IsEnabled = true;
                }
            }
        }

        private void InitializeZoomController()
        {
            if (this.Hardware.ZoomController != null)
                this.Hardware.ZoomController.Initialize();
        }

        private void InitializeObjectiveController()
        {
            if (this.Hardware.ObjectiveController != null)
                this.Hardware.ObjectiveController.Initialize();
        }

        private void InitializeAutoFilterController()
        {
            if (this.Hardware.AutoFilterController != null)
                this.Hardware.AutoFilterController.Initialize();
        }

        private void InitializeAutoFieldStopController()
        {
            if (this.Hardware.AutoFieldStopController != null)
                this.Hardware.AutoFieldStopController.Initialize();
        }

        private void InitializeAutoApertureController()
        {
            if (this.Hardware.AutoApertureController != null)
                this.Hardware.AutoApertureController.Initialize();
        }

        private void InitializeUps()
        {
            // Both the monitor and its device must exist; a monitor without a UPS device is
            // skipped.
            if ((this.Hardware.UpsMonitor != null) && (this.Hardware.UpsMonitor.UpsDevice != null))
                this.Hardware.UpsMonitor.UpsDevice.Initialize();
        }

        private void InitializeTemperatureManager()
        {
            if (this.Hardware.TemperatureSensorManager != null)
                this.Hardware.TemperatureSensorManager.Initialize();
        }

        private void InitializePressureManager()
        {
            if (this.Hardware.PressureSensorManager != null)
                this.Hardware.PressureSensorManager.Initialize();
        }

        private void InitializeRingSpot()
        {
            if (this.Hardware.RingSpotDevice != null)
                this.Hardware.RingSpotDevice.Initialize();
        }
        #endregion

        #region Public Properties

        /// <value> The current state of the hardware.  </value>
        public override HardwareState State
        {
            get { return HardwareState.Uninitialized; }
        }

        #endregion
    }
}
