/*
 * Represents the shutdown state, whose constructor tears down the hardware in a fixed order and
 * then unregisters the hardware events. Every transition out of it throws, and a repeated Shutdown
 * does nothing, so the teardown runs once per state object. Each teardown step checks the device
 * it uses for null on the shared CanHardware, so hardware without that device is skipped without
 * error.
 */
namespace Ellalin.Metrology.Hardware.Can
{
    using System;
    using Ellalin.Metrology.Can.Device;
    using Ellalin.Metrology.Can.EllalinCan.Bridge;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    [Serializable]
    public class ShutdownState : CanHardwareState
    {
        public ShutdownState(CanHardware hardware)
            : base(hardware)
        {
            // Teardown runs during construction, before the caller can install this state, and an
            // exception from any step leaves the later steps undone.
            this.ActivateState();
        }

        public override void Initialize()
        {
            throw new System.InvalidOperationException("Initialize not allowed in the shutdown state.");
        }

        public override void Start()
        {
            throw new System.InvalidOperationException("Start not allowed in the shutdown state.");
        }

        public override void Stop()
        {
            throw new System.InvalidOperationException("Stop not allowed in the shutdown state.");
        }

        /// <summary>
        /// Shutdown is allowed here but does nothing, so a second request does not repeat the
        /// teardown.
        /// </summary>
        public override void Shutdown()
        {
        }

        private void ActivateState()
        {
            // Triggering and the diffuser disks are reached through the CAN network, so they must
            // run before ShutdownCanNetwork, which disconnects it last.
            this.DisableTriggering();
            this.ShutdownZoomController();
            this.ShutdownObjectiveController();
            this.ShutdownDiffuserDisks();
            this.ShutdownUps();
            this.ShutdownRamping();
            this.ShutdownFramegrabbing();
            this.ShutdownLightSources();
            this.ShutdownMotion();
            this.ShutdownCanNetwork();

            // Events are unregistered only after every device step has finished.
            this.Hardware.HardwareEvents.UnregisterEvents();
        }

        private void ShutdownZoomController()
        {
            if (this.Hardware.ZoomController != null)
            {
                this.Hardware.ZoomController.Shutdown();
            }
        }

        private void ShutdownObjectiveController()
        {
            if (this.Hardware.ObjectiveController != null)
            {
                this.Hardware.ObjectiveController.Shutdown();
            }
        }

        private void ShutdownDiffuserDisks()
        {
            if (this.Hardware.CanNetwork != null)
            {
                foreach (var canNode in this.Hardware.CanNetwork.Nodes)
                {
                    var diffuserDisk = canNode as DiffuserDisk;
                    if (diffuserDisk != null)
                    {
                        diffuserDisk.IsEnabled = false;
                    }
                }
            }
        }

        private void DisableTriggering()
        {
            if (this.Hardware.CanNetwork != null)
            {
                // Of the nodes returned for this id, only EllalinCanBridgeNode instances get
                // triggering disabled; other node types are skipped.
                var broadcastNodes = this.Hardware.CanNetwork.GetCanNodes(127);
                foreach (var canNode in broadcastNodes)
                {
                    if (canNode is EllalinCanBridgeNode)
                    {
                        var bridgeNode = canNode as EllalinCanBridgeNode;
                        bridgeNode.SetTriggerEnableState(false);
                    }
                }
            }
        }

        private void ShutdownUps()
        {
            if (this.Hardware.UpsMonitor != null)
            {
                // Monitoring is stopped before the monitor is disposed, and the UPS device is then
                // shut down through the same monitor, but only when it is not null.
                this.Hardware.UpsMonitor.StopMonitoring();
                this.Hardware.UpsMonitor.Dispose();
                if (this.Hardware.UpsMonitor.UpsDevice != null)
                {
                    this.Hardware.UpsMonitor.UpsDevice.Shutdown();
                }
            }
        }

        private void ShutdownRamping()
        {
        }

        private void ShutdownMotion()
        {
            if (!ReferenceEquals(null, this.Hardware.MotionController))
            {
                this.Hardware.MotionController.Dispose();
            }
        }

        private void ShutdownFramegrabbing()
        {
            if (this.Hardware.AcquisitionSystem != null)
            {
                // For each camera the live reader is stopped before the camera is closed, and the
                // acquisition system is disposed only after every camera has been handled.
                foreach (var camera in this.Hardware.AcquisitionSystem.Cameras)
                {
                    if (camera.LiveReader != null)
                    {
                        camera.LiveReader.Stop();
                    }

                    if (camera.IsOpen)
                    {
                        camera.Close();
                    }
                }

                this.Hardware.AcquisitionSystem.Dispose();
            }
        }

        private void ShutdownLightSources()
        {
            if (this.Hardware.LightSources != null)
            {
                // The explicit element type makes foreach cast each entry, which throws
                // InvalidCastException for any other type. Sources that have no controller are
                // left as they are.
                foreach (Ellalin.Metrology.Hardware.LightSource.LightSource source in this.Hardware.LightSources)
                {
                    if (source.SourceController != null)
                    {
                        source.SourceController.IsEnabled = false;
                    }
                }
            }
        }

        private void ShutdownCanNetwork()
        {
            if (this.Hardware.CanNetwork != null)
            {
                // The network is disconnected before it is shut down.
                this.Hardware.CanNetwork.Disconnect();
                this.Hardware.CanNetwork.Shutdown();
            }
        }

        public override HardwareState State
        {
            get { return HardwareState.Shutdown; }
        }
    }
}
