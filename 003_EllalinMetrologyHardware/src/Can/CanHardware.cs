/*
 * Runs a CAN-connected instrument through a state object, and ties the bridge's sync generator to
 * the first camera's mode. The public Initialize, Start, Stop and Shutdown calls are handed to the
 * current CanHardwareState. SetHardwareState swaps that object and raises a state-changed event.
 * When Initialize leaves the uninitialized state, the code finds the bridge node, registers for
 * hardware and camera events, and pushes the camera's data rate to the bridge as the sync
 * generator frequency. Later camera mode changes push the new rate again. Dispose removes the
 * event subscriptions only if initialization ran.
 */
using System;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Hardware.FrameGrabbing;

namespace Ellalin.Metrology.Hardware.Can
{
    [Serializable()]
    [ActivationFactoryAttribute("Can", false)]
    public class CanHardware : InstrumentHardware
    {
        /// <summary>
        /// Current lifecycle state; every public lifecycle call is handed to it, and
        /// SetHardwareState replaces it.
        /// </summary>
        private CanHardwareState state;
        /// <summary>
        /// Bridge node found during initialization; while it is null, SetSyncGenerator sends
        /// nothing.
        /// </summary>
        private EllalinCanBridgeNode bridgeNode;
        /// <summary>
        /// Gates frequency updates to the bridge; set true before the first update, then cleared if
        /// the device reports a vsync drive mode other than InternalSyncGenerator.
        /// </summary>
        private bool internalSyncGeneratorEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="CanHardware"/> class.
        /// </summary>
        public CanHardware()
        {
            this.state = new UninitializedState(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanHardware"/> class.
        /// </summary>
        /// <param name="settings">The configuration settings.</param>
        public CanHardware(ConfigurationSettings settings) : base(settings)
        {
            this.state = new UninitializedState(this);
        }

        public override void Initialize()
        {
            this.state.Initialize();
            // The state's Initialize may change the state, so the reported State is checked
            // afterwards; setup runs only if it left Uninitialized.
            if (this.State != HardwareState.Uninitialized)
            {
                this.PerformInitialization();
            }
        }

        public override void Start()
        {
            this.state.Start();
        }

        public override void Stop()
        {
            this.state.Stop();
        }

        public override void Shutdown()
        {
            this.state.Shutdown();
        }

        internal void SetHardwareState(CanHardwareState newState)
        {
            this.state = newState;
            this.OnHardwareStateChanged(new HardwareStateChangedEventArgs(newState.State));
        }

        private void PerformInitialization()
        {
            if (this.CanNetwork != null)
            {
                // If several bridge nodes are returned, the last one in the collection is kept.
                CanNodeCollection nodes = this.CanNetwork.GetCanNodes(127);
                foreach (CanNode node in nodes)
                {
                    if (node is EllalinCanBridgeNode)
                    {
                        this.bridgeNode = node as EllalinCanBridgeNode;
                    }
                }
            }
            this.RegisterForHardwareEvents();

            // Initialize the sync generator.  On new hardware, the default is enabled
            if (this.AcquisitionSystem != null && this.AcquisitionSystem.Cameras.Count > 0)
            {
                ICamera camera = this.AcquisitionSystem.Cameras[0];
                if (camera != null)
                {
                    // Enabled before the first SetSyncGenerator call so the camera's current rate
                    // is always sent once; the device check below can then block later updates
                    // from mode changes.
                    this.internalSyncGeneratorEnabled = true;
                    this.SetSyncGenerator(camera.Mode);

                    if (this.bridgeNode != null)
                    {
                        BridgeConfiguration bridgeConfig = this.bridgeNode.GetBridgeConfigurationFromDevice();
                        if (bridgeConfig.VsyncDriveMode != VsyncDriveMode.InternalSyncGenerator)
                        {
                            this.internalSyncGeneratorEnabled = false;
                        }
                    }
                }
            }
        }

        private void SetSyncGenerator(CameraMode mode)
        {
            if (this.bridgeNode != null && this.internalSyncGeneratorEnabled)
            {
                // The camera's data rate becomes a float frequency, e.g. a DataRate of 60 is sent
                // as 60f.
                this.bridgeNode.SetSyncGeneratorFrequency(Convert.ToSingle(mode.DataRate));
            }
        }

        private void RegisterForHardwareEvents()
        {
            this.HardwareEvents.Listen(this);
            if (this.AcquisitionSystem != null && this.AcquisitionSystem.Cameras.Count > 0 && this.AcquisitionSystem.Cameras.Count > 0)
            {
                ICamera camera = this.AcquisitionSystem.Cameras[0];
                if (camera != null)
                {
                    // Only the first camera is watched; UnRegisterHardwareEvents removes this same
                    // handler.
                    camera.ModeChanged += this.CameraModeChanged;
                }
            }
        }

        private void UnRegisterHardwareEvents()
        {
            this.HardwareEvents.UnregisterEvents();
            if (this.AcquisitionSystem != null && this.AcquisitionSystem.Cameras.Count > 0)
            {
                ICamera camera = this.AcquisitionSystem.Cameras[0];
                if (camera != null)
                {
                    camera.ModeChanged -= this.CameraModeChanged;
                }
            }
        }

        public void CameraModeChanged(object sender, CameraModeChangedEventArgs e)
        {
            this.SetSyncGenerator(e.Mode);
        }

        protected override void Dispose(bool disposeManagedResources)
        {
            try
            {
                // Events are registered only by initialization, so an uninitialized instance skips
                // unregistering.
                if ((disposeManagedResources) && (this.State != HardwareState.Uninitialized))
                {
                    this.UnRegisterHardwareEvents();
                }
            }
            finally
            {
                // Base disposal still runs if unregistering throws.
                base.Dispose(disposeManagedResources);
            }
        }
    }
}
