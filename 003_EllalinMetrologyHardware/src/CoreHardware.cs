/*
 * Brings the core instrument's subsystems up in a fixed order and ties them into hardware event
 * handling. Initialize calls one private helper per subsystem, and each helper checks that its
 * subsystem is present before initializing it, so an absent one is skipped. The cameras from the
 * acquisition system are added to the shared Devices collection, which the acquisition extensions
 * then receive. Event listening is attached only at the end of Initialize and removed in Shutdown,
 * while Start and Stop do nothing.
 */
#region Using Directives
using System;

using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Hardware.FrameGrabbing;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Hardware.LightSource;
using Ellalin.Metrology.Common.ExceptionHandling;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Hardware.ImageMagnification;
using Ellalin.Metrology.Hardware.IrisAperture;
using Ellalin.Metrology.Hardware.FieldStop;
using Ellalin.Metrology.Hardware.Ups;
using Ellalin.Metrology.Hardware.RingSpot;
using Ellalin.Metrology.Hardware.TemperatureSensor;
using Ellalin.Metrology.Hardware.PressureSensor;

#endregion

namespace Ellalin.Metrology.Hardware
{
    /// <summary>
    /// Implements to core hardware.
    /// </summary>
    [ActivationFactoryAttribute("Core", false)]
    public class CoreHardware : InstrumentHardware
    {
        #region Constructors

        /// <summary>
        /// Constructs the core hardware.
        /// </summary>
        /// <param name="settings"></param>
        public CoreHardware(ConfigurationSettings settings) : base(settings)
        {

        }
        #endregion

        #region IInstrumentHardware Members

        /// <summary>
        /// Initializes the instrument.
        /// </summary>
        public override void Initialize()
        {
            // Subsystems come up one at a time in this sequence, starting with the CAN network.
            // Because each helper below does its own null check, a configuration without, for
            // example, a UPS or ring spot device just skips that step.
            InitializeCanNetwork();
            InitializeAcquisitionSystem();
            InitializeMotionController();
            InitializeRampManager();
            InitializeLightSources();
            InitializeZoomController();
            InitializeObjectiveController();
            InitializeAutoFilterController();
            InitializeAutoFieldStopController();
            InitializeAutoApertureController();
            InitializeUps();
            InitializeTemperatureManager();
            InitializePressureManager();
            InitializeRingSpot();

            // Hardware events are hooked up only after every present subsystem has been
            // initialized and the cameras have been added to Devices. Shutdown undoes this through
            // UnregisterEvents.
            HardwareEvents.Listen(this);
        }


        /// <summary>
        /// Starts the instrument is left in an idle mode..
        /// </summary>
        public override void Start()
        {
        }


        /// <summary>
        /// Stops the instrument.
        /// </summary>
        public override void Stop()
        {
        }


        /// <summary>
        /// Shutdown the instrument.
        /// </summary>
        public override void Shutdown()
        {
            // Shutdown only detaches the hardware events. The devices initialized above get no
            // shutdown call here.
            HardwareEvents.UnregisterEvents();
        }

        #endregion

        #region Private Methods

        private void InitializeCanNetwork()
        {
            if (CanNetwork != null)
            {
                // The CAN network is connected before it is initialized.
                CanNetwork.Connect();
                CanNetwork.Initialize();
            }
        }
        
        private void InitializeAcquisitionSystem()
        {
            if (AcquisitionSystem != null)
            {
                AcquisitionSystem.Initialize();

                foreach (ICamera camera in AcquisitionSystem.Cameras)
                {
                    // Cameras go into the shared Devices collection before the extensions run, so
                    // each extension receives a collection that already holds them.
                    Devices.Add(camera);
                }

                foreach (IAcquisitionSystemExtension extension in AcquisitionSystem.SystemExtensions)
                {
                    extension.SystemInitialized(AcquisitionSystem, Devices);
                }
            }
        }


        private void InitializeMotionController()
        {
            // ReferenceEquals tests for null without going through any == operator the
            // controller's type may define.
            if (!Object.ReferenceEquals(null, MotionController))
            {
                MotionController.Initialize();
            }
        }


        private void InitializeRampManager()
        {
            if (RampManager != null)
            {
                RampManager.Initialize();
            }
        }


        private void InitializeLightSources()
        {
            if (LightSources != null)
            {
                foreach (LightSource.LightSource light in LightSources)
                {
                    // The is test fails on null, so a missing controller is skipped. A controller
                    // is initialized only when it also implements IHardwareDevice.
                    if (light.LightLevelController is IHardwareDevice)
                        (light.LightLevelController as IHardwareDevice).Initialize();

                    if (light.SourceController is IHardwareDevice)
                        (light.SourceController as IHardwareDevice).Initialize();

                    // The source is enabled whenever a source controller exists, whether or not it
                    // was initialized above.
                    if (light.SourceController != null)
                        light.SourceController.IsEnabled = true;
                }
            }
        }


        private void InitializeZoomController()
        {
            if (ZoomController != null)
            {
                ZoomController.Initialize();
            }
        }


        private void InitializeObjectiveController()
        {
            if (ObjectiveController != null)
            {
                ObjectiveController.Initialize();
            }
        }


        private void InitializeAutoFilterController()
        {
            if (AutoFilterController != null)
            {
                AutoFilterController.Initialize();
            }
        }


        private void InitializeAutoFieldStopController()
        {
            if (AutoFieldStopController != null)
            {
                AutoFieldStopController.Initialize();
            }
        }


        private void InitializeAutoApertureController()
        {
            if (AutoApertureController != null)
            {
                AutoApertureController.Initialize();
            }
        }


        private void InitializeUps()
        {
            // Both the monitor and its device must exist, so a monitor without a device is left
            // alone.
            if ((UpsMonitor != null) && (UpsMonitor.UpsDevice != null))
            {
                UpsMonitor.UpsDevice.Initialize();
            }
        }


        private void InitializeTemperatureManager()
        {
            if (TemperatureSensorManager != null)
            {
                TemperatureSensorManager.Initialize();
            }
        }


        private void InitializePressureManager()
        {
            if (PressureSensorManager != null)
            {
                PressureSensorManager.Initialize();
            }
        }


        private void InitializeRingSpot()
        {
            if (RingSpotDevice != null)
            {
                RingSpotDevice.Initialize();
            }
        }

        #endregion // Private Methods
    }
}
