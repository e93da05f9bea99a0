/*
 * Builds an InstrumentHardware object and its component devices from an instrument component
 * configuration file. A caller passes either a hardware id, which is looked up in SystemInfo, or a
 * HardwareInfo. MakeInstrumentHardware reads the settings and creates the hardware class through
 * an activation factory while holding a lock. MakeComponents then runs one builder per
 * configuration section, covering CAN, acquisition, motion, ramping, lights, wands, magnification,
 * focus, automation, UPS, sensors, ring spot, encoder and radius scale. The builders share one
 * HardwareDeviceCollection that gathers devices and is copied into the hardware at the end. Each
 * activation factory lives in a static field and is created lazily on first use, always while the
 * build lock is held.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Xml;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Hardware.Can;
using Ellalin.Metrology.Hardware.Ups;
using Ellalin.Metrology.Hardware.Wand;
using Ellalin.Metrology.Hardware.Focus;
using Ellalin.Metrology.Hardware.Automation;
using Ellalin.Metrology.Hardware.Networking;
using Ellalin.Metrology.Hardware.Ramping;
using Ellalin.Metrology.Hardware.RingSpot;
using Ellalin.Metrology.Hardware.IntensityMonitor;
using Ellalin.Metrology.Hardware.FrameGrabbing;
using Ellalin.Metrology.Hardware.ImageMagnification;
using Ellalin.Metrology.Hardware.LightSource;
using Ellalin.Metrology.Hardware.PressureSensor;
using Ellalin.Metrology.Hardware.TemperatureSensor;
using Ellalin.Metrology.Hardware.FieldFlattening;
using Ellalin.Metrology.Hardware.RadiusScale;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Motion.Factory;
using System.Runtime;

namespace Ellalin.Metrology.Hardware
{
    /// <summary>
    /// Instrument hardware build from xml configuration files.
    /// </summary>
    public static class InstrumentHardwareBuilder
    {
        #region Factories

        /// <summary>
        /// Each factory stays null until its matching Get method first runs. That method registers
        /// the built-in types and stores the factory here, and every later build reuses it. The Get
        /// methods are reached only from inside the lock in MakeInstrumentHardware, so this lazy
        /// creation never runs on two threads at once.
        /// </summary>
        private static ActivationFactory<InstrumentHardware> instrumentFactory;
        private static ActivationFactory<IUpsDevice> upsDeviceFactory;
        private static ActivationFactory<IZoomController> zoomControllerFactory;
        private static ActivationFactory<IObjectiveController> objectiveControllerFactory;
        private static ActivationFactory<IFocus> focusDeviceFactory;
        private static ActivationFactory<IFilterController> filterControllerFactory;
        private static ActivationFactory<IFieldStopController> fieldStopControllerFactory;
        private static ActivationFactory<IApertureController> apertureControllerFactory;
        private static ActivationFactory<IWandDevice> wandDeviceFactory;
        private static ActivationFactory<IRingSpot> ringSpotDeviceFactory;
        private static ActivationFactory<IDmiEncoder> dmiEncoderFactory;
		private static ActivationFactory<IRadiusScale> radiusScaleFactory;

        #endregion

        /// <summary>
        /// One logger serves every builder below. Most messages are wrapped in IsDebugEnabled or
        /// IsInfoEnabled checks, so the format strings and timer reads only run when that level is
        /// on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(InstrumentHardwareBuilder));

        /// <summary>
        /// Serialises whole hardware builds. While one build runs, no second build can start,
        /// create the lazy factory fields or share the timer.
        /// </summary>
        private static object syncObject = new object();

		/// <summary>
		/// The timer is shared by all builds. It is started at the top of each locked build, and
		/// each stage message logs its ElapsedMilliseconds as a running figure, not a per-stage
		/// figure.
		/// </summary>
		private static HighResolutionTimer timer = new HighResolutionTimer();

        /// <summary>
        /// Make instrument hardware instance from the hardwareId string value.
        /// </summary>
        /// <param name="hardwareId"></param>
        public static InstrumentHardware MakeHardware(string hardwareId)
        {
            // With no hardware information loaded there is nothing to look an id up in. That case
            // is thrown as a caller error, whereas an unknown id below only logs a warning.
            if ((SystemInfo.HardwareInfoCollection == null) || (SystemInfo.HardwareInfoCollection.Count == 0))
            {
                throw new InvalidOperationException("Unable to make hadware, SystemInfo is missing.");
            }

            // This returns null when no entry matches hardwareId, which is the only case handled
            // by the warning branch.
            HardwareInfo info = SystemInfo.HardwareInfoCollection.GetHardwareInfoById(hardwareId);
            if (info == null)
            {
                log.Warn("Unable to make hardware, invalid id ("  + hardwareId + ").");
                // The caller gets null, not an exception, for an unknown id, so callers of this
                // overload must test the result.
                return null;
            }

			InstrumentHardware hardware = null;

			if (info != null)
			{
				hardware = MakeInstrumentHardware(info);
			}

			return hardware;
		}

		/// <summary>
		/// Make instrument hardware instance.
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public static InstrumentHardware MakeHardware(HardwareInfo info)
		{
			// This overload skips the SystemInfo lookup and its checks and uses the supplied
			// HardwareInfo as is. It then runs the same locked build as the id overload.
			InstrumentHardware hardware = MakeInstrumentHardware(info);

			return hardware;
		}

        #region MakeHardware

        /// <summary>
        /// Make default instrument hardware.
        /// </summary>
        private static InstrumentHardware MakeInstrumentHardware(HardwareInfo info)
        {
			// The variable stays null on the early return for a missing or empty configuration,
			// and that null is what the caller receives.
			InstrumentHardware hardware = null;

			// The whole build runs under one lock, from reading settings to the last builder. This
			// covers the shared timer and every lazily created factory reached through
			// MakeComponents.
			lock (syncObject)
			{
				timer.Start();

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Buiding instrument hardware [{0}].", info.HardwareDisplayName);
				}

				// Get the instrument component configuration filename.
				string hardwareAssembly = null;
				// A null or empty HardwareAssembly counts as absent. For example, HardwareAssembly
				// = "" falls through to the registered HardwareType path further down.
				if ((info.HardwareAssembly != null) && (info.HardwareAssembly.Length > 0))
				{
					hardwareAssembly = info.HardwareAssembly;
				}
				string hardwareType = info.HardwareType;

				ConfigurationSettings config = null;
				// A null path skips the settings read, so config stays null and the check below
				// returns null.
				string configFileName = info.GetInstrumentComponentFullPath();
				if (configFileName != null)
				{
					if (log.IsDebugEnabled)
					{
						log.DebugFormat("Reading instrument component file - {0}.", configFileName);
					}

					// Read the instrument component configuration file.
					config = SettingsManager.Instance[configFileName];
				}

                // A missing configuration, or one with no sections, gives no hardware at all
                // rather than a hardware object without components.
                if ((config == null) || (config.Sections.Count == 0))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Info("Invalid instrument component file, unable to create instrument hardware.");
                    }

                    return null;
                }

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Building instrument hardware, read configuration file {0:f2} ms.", timer.ElapsedMilliseconds);
				}

				// With an assembly reference, MakeType creates the named type directly. Otherwise
				// Make looks HardwareType up among the registered types, CanHardware and
				// CoreHardware. In both cases the configuration is the single constructor
				// argument.
				if (hardwareAssembly != null)
				{
					if (log.IsInfoEnabled)
					{
						log.InfoFormat("Making custum instrument hardware, assembly reference ({0}).", hardwareAssembly);
					}

					// create the custom instrument hardware instance
					hardware = GetHardwareFactory().MakeType(hardwareAssembly, new object[] { config });
				}
				else
				{
					if (log.IsInfoEnabled)
					{
						log.InfoFormat("Making registered ({0}) instrument hardware.", hardwareType);
					}

					// create registerd instrument hardware instance
					hardware = GetHardwareFactory().Make(hardwareType, new object[] { config });
				}

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Building instrument hardware, created hardware in {0:f2} ms.", timer.ElapsedMilliseconds);
				}

				// Set hardware information
				hardware.HardwareInformation = info;

				// MakeComponents reads hardware.HardwareInformation, which is assigned just above,
				// so that assignment must come first. MakeComponents then fills the hardware's
				// device list and component properties from the same configuration.
				MakeComponents(hardware, config);

				// This time covers reading the settings, creating the hardware and building every
				// component, all measured on the timer started at the top of the lock.
				if (log.IsInfoEnabled)
				{
					log.InfoFormat("Building instrument hardware, complete in {0:f2} ms.", timer.ElapsedMilliseconds);
				}

				if (log.IsInfoEnabled)
				{
					log.InfoFormat("Using {0} instrument component file to connect to hardware.", configFileName);
				}
			};


			// This return is reached after the lock is released. It holds the fully populated
			// hardware, or null if the configuration check returned early.
			return hardware;
        }

        /// <summary>
        /// The builders run in a fixed order and share one devices collection. CAN, motion and ramp
        /// builders add their devices to it directly, and every later builder receives the
        /// collection with those entries already in it. The radius scale is built last among these
        /// and is given the motion controller, so motion must be built first. The results are held
        /// in locals and attached to the hardware only after every builder has returned.
        /// </summary>
        private static void MakeComponents(InstrumentHardware hardware, ConfigurationSettings config)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("MakeInstrumentHardware({0}) from settings.", config.FileName);
            }

            // The collection gathers every device the builders add, and is copied into
            // hardware.Devices only after all builders have run.
            HardwareDeviceCollection devices = new HardwareDeviceCollection();

            // Build basic hardware instrument components.
            HardwareInfo hardwareInformation = hardware.HardwareInformation;

            // CANopen
            CanOpenNetwork canNetwork = BuildCanNetwork(config, hardwareInformation, devices);
                
            // Frame grabbing hardware components.
            IAcquisitionSystem acqSystem = BuildAcquisitionSystem(config, hardwareInformation, devices);

            // Motion components.
            IController motionController = BuildMotionController(config, hardwareInformation, devices);

            // Ramping Components
            RampManager rampManager = BuildRampManager(config, hardwareInformation, devices);

            // Light source components.
            LightSourceCollection lightSources = BuildLightSources(config, devices);

            // Wands
            WandDeviceCollection wands = BuildWands(config, devices);

            // Light Intensity Monitoring.
            ILightIntensityMonitor intensityMonitor = BuildIntensityMonitor(config, devices);

            // magnification tracking hardware components.
            IZoomController zoomController = BuildZoomController(config, hardwareInformation, devices);
            // Like the zoom, focus and automation builders, this returns null when its section is
            // missing. A type that fails to activate only logs an error and also leaves null.
            IObjectiveController objectiveController = BuildObjectiveController(config, hardwareInformation, devices);
            // focus
            IFocus focus = BuildFocusDevice(config, hardwareInformation, devices);

            // Automation components.
            IFilterController filterController = BuildFilterController(config, hardwareInformation, devices);
            // The field stop and aperture builders below follow the same ControllerType and
            // CustomType pattern as the filter controller.
            IFieldStopController fieldStopController = BuildFieldStopController(config, hardwareInformation, devices);
            IApertureController apertureController = BuildApertureController(config, hardwareInformation, devices);

            // Ups monitor
            UpsMonitor upsMonitor = BuildUpsMonitor(config, devices);

            // Field flattener
            FieldFlattener fieldFlattener = BuildFieldFlattener(config);

            // Pressure Sensor
            PressureSensorManager pressureSensor = PressureSensorBuilder.BuildPressureSensor(config, devices);

            // Temperature Sensor
            TemperatureSensorManager temperatureSensor = TemperatureSensorBuilder.BuildTemperatureSensor(config, devices);

			// Ring Spot
			IRingSpot ringSpotDevice = BuildRingSpotDevice(config, hardwareInformation, devices);

            // DMI Encoder
            IDmiEncoder encoder = BuildDmiEncoder(config, hardwareInformation, devices);

			// Radius Scale
			IRadiusScale radiusScale = BuildRadiusScale(config, motionController, devices);

            // Copy to hardware devices.
            devices.CopyTo(hardware.Devices);

            // Add any specifc hardware instrument attributes.
            hardware.CanNetwork = canNetwork;
            // These properties are assigned only after every builder above has returned. If any
            // builder throws, none of them are set on the hardware, although HardwareInformation
            // already was.
            hardware.AcquisitionSystem = acqSystem;
            hardware.MotionController = motionController;
            hardware.RampManager = rampManager;
            // Light sources and wands are copied into collections the hardware already holds, not
            // assigned. Their builders always return a collection, which may be empty.
            lightSources.CopyTo(hardware.LightSources);
            hardware.LightIntensityMonitor = intensityMonitor;
            hardware.ZoomController = zoomController;
            hardware.ObjectiveController = objectiveController;
            hardware.FocusDevice = focus;
            hardware.AutoFilterController = filterController;
            hardware.AutoFieldStopController = fieldStopController;
            hardware.AutoApertureController = apertureController;
            hardware.UpsMonitor = upsMonitor;
            hardware.FieldFlattener = fieldFlattener;
            wands.CopyTo(hardware.Wands);
            hardware.PressureSensorManager = pressureSensor;
            hardware.TemperatureSensorManager = temperatureSensor;
			hardware.RingSpotDevice = ringSpotDevice;
			hardware.DmiEncoder = encoder;
			hardware.RadiusScaleController = radiusScale;
        }

        #endregion

        #region Can Network

        /// <summary>
        /// Build can open network device.
        /// </summary>
        private static CanOpenNetwork BuildCanNetwork(ConfigurationSettings config, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
        {
            // This logs before the argument checks, so the message appears even when a check then
            // throws.
            if (log.IsInfoEnabled)
            {
                log.Info("Building CanOpenNetwork.");
            }

            // Unlike most builders here, which read config without checking, this one validates
            // all three arguments and throws ArgumentNullException naming the null one.
            if (config == null)
            {
                throw new ArgumentNullException("config", "Configuration settings is a null reference.");
            }

            if (devices == null)
            {
                throw new ArgumentNullException("devices", "Instrument hardware device collection is a null reference.");
            }

            if (hardwareInformation == null)
            {
                throw new ArgumentNullException("hardwareInformation", "Instrument hardware configuration information is invalid.");
            }

            CanOpenNetwork canNetwork = null;

            // Canopen network.
            ConfigurationSection canSection = config.GetSection("Can");
            // Without a Can section the method returns null and adds nothing to devices.
            if (!object.ReferenceEquals(null, canSection))
            {
                ConfigurationSectionCollection sections = canSection.Sections;

                // Construct the canopen network.
                foreach (ConfigurationSection section in sections)
                {
                    // The name match ignores case, so "network" or "NETWORK" also qualifies. The
                    // break below means only the first matching subsection is used, and any later
                    // Network sections are ignored.
                    if (String.Compare(section.Name, "Network", true) == 0)
                    {
                        string configPath = hardwareInformation.ConfigurationPath;

                        // The hardware's configuration path is passed along with the section so
                        // the network factory can resolve any files the section refers to.
                        canNetwork = CanOpenNetworkFactory.MakeCanOpenNetwork(section, configPath);

                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Building instrument hardware, CanNetwork completed {0} ms.", timer.ElapsedMilliseconds);
                        }

                        break;
                    }
                }
            }

            // The network is registered first, then each of its nodes. Later builders that are
            // handed devices can therefore find these CAN entries already present.
            if (!object.ReferenceEquals(canNetwork, null))
            {
                devices.Add(canNetwork);
                foreach (CanNode node in canNetwork.Nodes)
                {
                    devices.Add(node);
                }
            }

            return canNetwork;
        }

        #endregion

        #region Aquisition System

        /// <summary>
        /// Build acquisition (Frame grabbers) system.
        /// </summary>
        private static IAcquisitionSystem BuildAcquisitionSystem(ConfigurationSettings config, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
        {
            // Construct the acquisition system from the instrument component configuration information.
            IAcquisitionSystemFactory acqSystemFactory = new AcquisitionSystemFactory();
            // The factory keeps what it builds, so the result is read back from its
            // AcquisitionSystem property rather than taken as a return value.
            acqSystemFactory.BuildAcquistionSystem(config, hardwareInformation);

            IAcquisitionSystem acqSystem = acqSystemFactory.AcquisitionSystem;
            // The trigger controller and extensions are built only when the factory produced a
            // system. Both helpers receive devices, so anything they register joins the shared
            // collection.
            if (acqSystem != null)
            {
                AcquisitionSystemBuilder.BuildTriggerController(acqSystem, config, devices);
                AcquisitionSystemBuilder.BuildExtensions(acqSystem, config, devices);
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Building instrument hardware, AquisitionSystem completed {0} ms.", timer.ElapsedMilliseconds);
            }

            return acqSystem;

        }

        #endregion

        #region Motion

        /// <summary>
        /// Build motion controller and linkage.
        /// </summary>
        private static IController BuildMotionController(ConfigurationSettings config, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
        {
            IController controller = null;

            // Without a Motion section the controller stays null, no axes are added and the radius
            // scale later receives a null controller.
            ConfigurationSection motionSection = config.GetSection("Motion");
            if (!object.ReferenceEquals(null, motionSection))
            {
                // If there is an instrument motion configuration file
                // use it to create the motion controller linkage.

                // Create the motion system component.
                if (log.IsInfoEnabled)
                {
                    log.Info("Building MotionController.");
                }

                MotionBuilder builder = new MotionBuilder();
                // UseMotionFile defaults to true. A Motion section with no settings therefore
                // reads a separate motion file, and only an explicit false builds the controller
                // from this same configuration.
                if (motionSection.GetValue<bool>("UseMotionFile", true))
                {
                    // The file name defaults to "motion.xml" and is passed with the hardware's
                    // configuration path for the builder to locate.
                    string motionControllerConfigFile = motionSection.GetValue<string>("ConfigFile", "motion.xml");

                    string configPath = hardwareInformation.ConfigurationPath;

                    controller = builder.BuildController(motionControllerConfigFile, configPath, devices);
                }
                else
                {
                    // Here the motion definition is taken from the instrument component
                    // configuration itself instead of a separate file.
                    controller = builder.BuildController(config, devices);
                }

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Building instrument hardware, MotionController completed {0} ms.", timer.ElapsedMilliseconds);
                }
            }

            // Add motion devices.
            if (!object.ReferenceEquals(controller, null))
            {
                // Each axis is added, followed by each of that axis's coordinate systems. For two
                // axes with three coordinate systems each, that adds eight devices.
                foreach (IAxis axis in controller.Axes)
                {
                    devices.Add(axis);
                    foreach (IAxisCoordinateSystem coordSystem in axis.CoordinateSystems)
                    {
                        devices.Add(coordSystem);
                    }
                }
            }

            return controller;
        }

        #endregion

        #region Ramp Manager

        /// <summary>
        /// Builds the Ramping devices.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private static RampManager BuildRampManager(ConfigurationSettings config, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Building RampManager.");
            }

            // These checks match BuildCanNetwork and run after the log line, so a null argument
            // still produces the "Building RampManager" message first.
            if (config == null)
            {
                throw new ArgumentNullException("config", "Configuration settings is a null reference.");
            }

            if (devices == null)
            {
                throw new ArgumentNullException("devices", "Instrument hardware device collection is a null reference.");
            }

            if (hardwareInformation == null)
            {
                throw new ArgumentNullException("hardwareInformation", "Instrument hardware configuration information is a null reference.");
            }

            ConfigurationSection rampSection = config.GetSection("Ramp");

            RampManager rampManager = null;
            if (!object.ReferenceEquals(null, rampSection))
            {
                // If there is a ramp configuration file use it.
                string rampConfigFile = rampSection.GetValue<string>("ConfigFile", "rampConfig.xml");

                // This combines the hardware's ConfigurationPath with the file name so that a bare
                // name resolves to a full path before it reaches the ramp manager factory.
                ConfigurationFilePath configFile = new ConfigurationFilePath(false, null, hardwareInformation.ConfigurationPath, rampConfigFile);

                rampConfigFile = configFile.GetConfigurationFileFullPath();

                rampManager = RampManagerFactory.MakeRampManager(rampConfigFile, hardwareInformation, devices);

                // Every ramp device the manager created is added to the shared collection, after
                // the CAN and motion devices.
                foreach (IRampDevice rampDevice in rampManager.RampDevices)
                {
                    devices.Add(rampDevice);
                }

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Building instrument hardware, RampManager created {0} ms.", timer.ElapsedMilliseconds);
                }
            }

            return rampManager;
        }

        #endregion

        #region Light Sources

        /// <summary>
        /// Build the light sources collection.
        /// </summary>
        private static LightSourceCollection BuildLightSources(ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            // The collection is created up front, so an absent section yields an empty collection,
            // never null.
            LightSourceCollection lightSources = new LightSourceCollection();

            // The path names a LightSources section nested under LightSource. Only its direct
            // subsections are examined below.
            ConfigurationSection lightSourceSection = config.GetSection(@"\LightSource\LightSources");
            if (!object.ReferenceEquals(null, lightSourceSection))
            {
                // If there is a light source configuration file use it.
                if (log.IsInfoEnabled)
                {
                    log.Info("Building LightSources.");
                }

                ConfigurationSectionCollection sections = lightSourceSection.Sections;
                LightSource.LightSource lightSource;
                foreach ( ConfigurationSection section in sections )
                {
                    // Contains is a case-sensitive substring test, so "LightSource1" and "Source"
                    // are built while "source1" or "Lamp" are skipped silently.
                    if ( section.Name.Contains("Source") )
                    {
                        lightSource = LightSourceBuilder.MakeLightSource( section, devices );
                        lightSources.Add( lightSource );
                    }
                }

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Building instrument hardware, LightSources completed {0}ms.", timer.ElapsedMilliseconds);
                }
            }

            return lightSources;
        }

        #endregion

        #region Intensity Monitor

        /// <summary>
        /// Build light intensity monitoring components.
        /// </summary>
        private static ILightIntensityMonitor BuildIntensityMonitor(ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            ConfigurationSection lightMonitorSection = config.GetSection(@"\LightIntensityMonitoring");

            // A missing section returns null before any logging, so the absence of a monitor
            // leaves no trace in the log.
            if (object.ReferenceEquals(null, lightMonitorSection))
            {
                return null;
            }

            if ( log.IsDebugEnabled )
            {
                log.Debug( "Building IntensityMonitor");
            }

            ILightIntensityMonitor intensityMonitor;
            intensityMonitor = LightIntensityMonitorBuilder.MakeIntensityMonitor(lightMonitorSection, devices);

            return intensityMonitor;
        }

        #endregion

        #region Zoom controller.

        /// <summary>
        /// Make zoom controller class based.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="hardwareInformation"></param>
        /// <param name="devices"></param>
        /// <returns></returns>
        private static IZoomController BuildZoomController(ConfigurationSettings config,
                                                           HardwareInfo hardwareInformation,
                                                           HardwareDeviceCollection devices)
        {
            ConfigurationSection zoomSection = config.GetSection(@"\ZoomController");

            // A missing section returns null but, unlike the other optional controllers, is logged
            // at Info level with the file name and without an IsInfoEnabled check.
            if (zoomSection == null)
            {
                log.Info("ZoomController not built, section name ZoomController not specified in configuration file " + config.FileName);
                return null;
            }

            // Zoom controller.
            if (log.IsInfoEnabled)
            {
                log.Info("Building ZoomController");
            }

            IZoomController zoomController = null;
            ActivationFactory<IZoomController> zoomControllerActivator = GetZoomControllerFactory();

            // ControllerType defaults to "Custom" and is compared without regard to case. "Custom"
            // selects a type by its full name from CustomType. Any other value is looked up as a
            // registered type name. The same pattern is repeated by the objective, focus, filter,
            // field stop, aperture, ring spot, encoder and radius scale builders.
            string controllerType = zoomSection.GetValue<string>("ControllerType", "Custom");
            if (String.Compare(controllerType, "Custom", true) == 0)
            {
                string typeName = zoomSection.GetValue<string>("CustomType");
                // A Custom controller with no CustomType leaves the result null without logging
                // anything.
                if (!String.IsNullOrEmpty(typeName))
                {
                    // The array is passed to the factory as constructor arguments, so a custom
                    // type made here receives the section, the HardwareInfo and the device
                    // collection, in that order. No catch surrounds MakeType, so its exceptions
                    // leave this method.
                    zoomController = zoomControllerActivator.MakeType(typeName, new object[] { zoomSection, hardwareInformation, devices });
                }
            }
            else
            {
                try
                {
                    // Only ActivationFactoryException is caught on this path. In that case the
                    // error is logged and null is returned, so an unknown registered name does not
                    // stop the rest of the build.
                    zoomController = zoomControllerActivator.Make(controllerType, new object[] { zoomSection, hardwareInformation, devices });
                }
                catch (ActivationFactoryException afe)
                {
                    log.Error(ExceptionFormatter.FormatDescription(afe));
                }
            }

            return zoomController;
        }


        /// <summary>
        /// Make sure the zoom controller activation factory is valid.
        /// </summary>
        /// <returns></returns>
        private static ActivationFactory<IZoomController> GetZoomControllerFactory()
        {
            // The factory is created on first call and reused afterwards. The first call always
            // happens inside the build lock.
            if (zoomControllerFactory == null)
            {
                InterfaceTypeConstraint interfaceConstraint;
                // The constraint names the interface by full name, so only types implementing
                // IZoomController are accepted by this factory.
                interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.ImageMagnification.IZoomController");

                zoomControllerFactory = new ActivationFactory<IZoomController>(interfaceConstraint);
                // Three zoom controller types are registered here, and a non-Custom ControllerType
                // is matched against these registrations.
                zoomControllerFactory.Register(typeof(DTZoomController));
                zoomControllerFactory.Register(typeof(SinglePositionManualZoomController));
                zoomControllerFactory.Register(typeof(GpiEncodedZoomController));
            }

            return zoomControllerFactory;
        }

        #endregion

        #region Objective Controller

        /// <summary>
        /// Make objective controller class based.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="hardwareInformation"></param>
        /// <param name="devices"></param>
        /// <returns></returns>
        private static IObjectiveController BuildObjectiveController(ConfigurationSettings config, 
                                                                    HardwareInfo hardwareInformation, 
                                                                    HardwareDeviceCollection devices)
        {
            // Without an ObjectiveController section no controller is built and the result is
            // null.
            ConfigurationSection section = config.GetSection(@"\ObjectiveController");
            if (section == null)
            {
                return null;
            }

            // Objective controller.
            if (log.IsInfoEnabled)
            {
                log.Info("Building ObjectiveController");
            }

            IObjectiveController controller = null;
            ActivationFactory<IObjectiveController> activationFactory = GetObjectiveControllerFactory();

            // The dispatch, default and error handling follow BuildZoomController, with the same
            // three constructor arguments.
            string controllerType = section.GetValue<string>("ControllerType", "Custom");
            if (String.Compare(controllerType, "Custom", true) == 0)
            {
                string typeName = section.GetValue<string>("CustomType");
                if (!String.IsNullOrEmpty(typeName))
                {
                    controller = activationFactory.MakeType(typeName, new object[] { section, hardwareInformation, devices });
                }
            }
            else
            {
                try
                {
                    controller = activationFactory.Make(controllerType, new object[] { section, hardwareInformation, devices });
                }
                catch (ActivationFactoryException afe)
                {
                    log.Error(ExceptionFormatter.FormatDescription(afe));
                }
            }

            return controller;
        }

        /// <summary>
        /// Make sure the objective controller activation factory is valid.
        /// </summary>
        /// <returns></returns>
        private static ActivationFactory<IObjectiveController> GetObjectiveControllerFactory()
        {
            // The objective factory registers two types and is created lazily like the zoom
            // factory.
            if (objectiveControllerFactory == null)
            {
                InterfaceTypeConstraint interfaceConstraint;
                interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.ImageMagnification.IObjectiveController");

                objectiveControllerFactory = new ActivationFactory<IObjectiveController>(interfaceConstraint);
                objectiveControllerFactory.Register(typeof(DTObjectiveController));
                objectiveControllerFactory.Register(typeof(SinglePositionManualObjectiveController));
            }

            return objectiveControllerFactory;
        }

        #endregion

        #region Focus Device

        private static IFocus BuildFocusDevice(ConfigurationSettings config,
                                               HardwareInfo hardwareInformation,
                                               HardwareDeviceCollection devices)
        {
            // Without a Focus section no focus device is built and the result is null.
            ConfigurationSection focusSection = config.GetSection(@"\Focus");

            if (focusSection == null)
            {
                return null;
            }

            // Focus device.
            if (log.IsInfoEnabled)
            {
                log.Info("Building Focus device.");
            }

            IFocus focusDevice = null;
            ActivationFactory<IFocus> activationFactory = GetFocusDeviceFactory();

            // Focus reads its type from a DeviceType key, not ControllerType. A section that sets
            // only ControllerType therefore falls back to "Custom".
            string controllerType = focusSection.GetValue<string>("DeviceType", "Custom");
            if (String.Compare(controllerType, "Custom", true) == 0)
            {
                string typeName = focusSection.GetValue<string>("CustomType");
                if (!String.IsNullOrEmpty(typeName))
                {
                    focusDevice = activationFactory.MakeType(typeName, new object[] { focusSection, hardwareInformation, devices });
                }
            }
            else
            {
                try
                {
                    focusDevice = activationFactory.Make(controllerType, new object[] { focusSection, hardwareInformation, devices });
                }
                catch (ActivationFactoryException afe)
                {
                    log.Error(ExceptionFormatter.FormatDescription(afe));
                }
            }

            return focusDevice;
        }

        /// <summary>
        /// Make sure the focus device activation factory is valid.
        /// </summary>
        /// <returns></returns>
        private static ActivationFactory<IFocus> GetFocusDeviceFactory()
        {
            if (focusDeviceFactory == null)
            {
                InterfaceTypeConstraint interfaceConstraint;
                interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.Focus.IFocus");

                focusDeviceFactory = new ActivationFactory<IFocus>(interfaceConstraint);
                // DMFocus is the only registered focus type, so any non-Custom DeviceType other
                // than its registered name raises ActivationFactoryException, which is logged.
                focusDeviceFactory.Register(typeof(DMFocus));
            }

            return focusDeviceFactory;
        }

        #endregion

        #region Automation

        #region Filter Controller

        /// <summary>
        /// Make filter controller class based.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="hardwareInformation"></param>
        /// <param name="devices"></param>
        /// <returns></returns>
        private static IFilterController BuildFilterController(ConfigurationSettings config,
                                                               HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
        {
            // Without a FilterController section no filter controller is built and the result is
            // null.
            ConfigurationSection filterSection = config.GetSection(@"\FilterController");

            if (filterSection == null)
            {
                return null;
            }

            // Filter controller.
            if (log.IsInfoEnabled)
            {
                log.Info("Building FilterController");
            }

            IFilterController filterController = null;
            ActivationFactory<IFilterController> activationFactory = GetFilterControllerFactory();

            // The dispatch follows BuildZoomController: a Custom type comes from CustomType, other
            // names go to the registered factory, and activation errors are logged.
            string controllerType = filterSection.GetValue<string>("ControllerType", "Custom");
            if (String.Compare(controllerType, "Custom", true) == 0)
            {
                string typeName = filterSection.GetValue<string>("CustomType");
                if (!String.IsNullOrEmpty(typeName))
                {
                    filterController = activationFactory.MakeType(typeName, new object[] { filterSection, hardwareInformation, devices });
                }
            }
            else
            {
                try
                {
                    filterController = activationFactory.Make(controllerType, new object[] { filterSection, hardwareInformation, devices });
                }
                catch (ActivationFactoryException afe)
                {
                    log.Error(ExceptionFormatter.FormatDescription(afe));
                }
            }

            return filterController;
        }


        /// <summary>
        /// Make sure the filter controller activation factory is valid.
        /// </summary>
        /// <returns></returns>
        private static ActivationFactory<IFilterController> GetFilterControllerFactory()
        {
            if (filterControllerFactory == null)
            {
                InterfaceTypeConstraint interfaceConstraint;
                interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.Automation.IFilterController");

                filterControllerFactory = new ActivationFactory<IFilterController>(interfaceConstraint);
                // DTFilterController is the only registered filter controller type.
                filterControllerFactory.Register(typeof(DTFilterController));
            }

            return filterControllerFactory;
        }

        #endregion

        #region Field Stop Controller

        /// <summary>
        /// Make field stop controller class based.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="hardwareInformation"></param>
        /// <param name="devices"></param>
        /// <returns></returns>
        private static IFieldStopController BuildFieldStopController(ConfigurationSettings config,
                                                                     HardwareInfo hardwareInformation,
                                                                     HardwareDeviceCollection devices)
        {
            // Without a FieldStopController section no field stop controller is built and the
            // result is null.
            ConfigurationSection fieldStopSection = config.GetSection(@"\FieldStopController");

            if (fieldStopSection == null)
            {
                return null;
            }

            // Field stop controller.
            if (log.IsInfoEnabled)
            {
                log.Info("Building FieldStopController");
            }

            IFieldStopController fieldStopController = null;
            ActivationFactory<IFieldStopController> activationFactory = GetFieldStopControllerFactory();

            // The dispatch follows BuildZoomController, using the ControllerType key with the same
            // "Custom" default.
            string controllerType = fieldStopSection.GetValue<string>("ControllerType", "Custom");
            if (String.Compare(controllerType, "Custom", true) == 0)
            {
                string typeName = fieldStopSection.GetValue<string>("CustomType");
                if (!String.IsNullOrEmpty(typeName))
                {
                    fieldStopController = activationFactory.MakeType(typeName, new object[] { fieldStopSection, hardwareInformation, devices });
                }
            }
            else
            {
                try
                {
                    fieldStopController = activationFactory.Make(controllerType, new object[] { fieldStopSection, hardwareInformation, devices });
                }
                catch (ActivationFactoryException afe)
                {
                    log.Error(ExceptionFormatter.FormatDescription(afe));
                }
            }

            return fieldStopController;
        }


        /// <summary>
        /// Make sure the field stop controller activation factory is valid.
        /// </summary>
        /// <returns></returns>
        private static ActivationFactory<IFieldStopController> GetFieldStopControllerFactory()
        {
            if (fieldStopControllerFactory == null)
            {
                InterfaceTypeConstraint interfaceConstraint;
                interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.Automation.IFieldStopController");

                fieldStopControllerFactory = new ActivationFactory<IFieldStopController>(interfaceConstraint);
                // DMFieldStopController is the only registered field stop type.
                fieldStopControllerFactory.Register(typeof(DMFieldStopController));
            }

            return fieldStopControllerFactory;
        }

        #endregion

        #region Aperture Controller

        /// <summary>
        /// Make aperture controller class based.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="hardwareInformation"></param>
        /// <param name="devices"></param>
        /// <returns></returns>
        private static IApertureController BuildApertureController(ConfigurationSettings config,
                                                                   HardwareInfo hardwareInformation,
                                                                   HardwareDeviceCollection devices)
        {
            // Without an ApertureController section no aperture controller is built and the result
            // is null.
            ConfigurationSection apertureSection = config.GetSection(@"\ApertureController");

            if (apertureSection == null)
            {
                return null;
            }

            // Aperture controller.
            if (log.IsInfoEnabled)
            {
                log.Info("Building ApertureController");
            }

            IApertureController apertureController = null;
            ActivationFactory<IApertureController> activationFactory = GetApertureControllerFactory();

            // The dispatch follows BuildZoomController, using the ControllerType key with the same
            // "Custom" default.
            string controllerType = apertureSection.GetValue<string>("ControllerType", "Custom");
            if (String.Compare(controllerType, "Custom", true) == 0)
            {
                string typeName = apertureSection.GetValue<string>("CustomType");
                if (!String.IsNullOrEmpty(typeName))
                {
                    apertureController = activationFactory.MakeType(typeName, new object[] { apertureSection, hardwareInformation, devices });
                }
            }
            else
            {
                try
                {
                    apertureController = activationFactory.Make(controllerType, new object[] { apertureSection, hardwareInformation, devices });
                }
                catch (ActivationFactoryException afe)
                {
                    log.Error(ExceptionFormatter.FormatDescription(afe));
                }
            }

            return apertureController;
        }


        /// <summary>
        /// Make sure the aperture controller activation factory is valid.
        /// </summary>
        /// <returns></returns>
        private static ActivationFactory<IApertureController> GetApertureControllerFactory()
        {
            if (apertureControllerFactory == null)
            {
                InterfaceTypeConstraint interfaceConstraint;
                interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.Automation.IApertureController");

                apertureControllerFactory = new ActivationFactory<IApertureController>(interfaceConstraint);
                // DMApertureController is the only registered aperture type.
                apertureControllerFactory.Register(typeof(DMApertureController));
            }

            return apertureControllerFactory;
        }

        #endregion

        #endregion

        #region Ups

        /// <summary>
        /// Build the Ups Monitor from configuration data in ConfigurationSettings.
        /// </summary>
        /// <param name="config">The configuration data.</param>
        /// <returns>The UpsMonitor, if one is defined in the configuration data, or null if there is no Ups in the data.</returns>
        private static UpsMonitor BuildUpsMonitor(ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            ConfigurationSection upsSection = config.GetSection(@"\UpsDevice");
            // Both the UpsDevice section and its Device subsection must exist. If either is
            // missing, the result is null and nothing is logged.
            if (object.ReferenceEquals(null, upsSection))
            {
                return null;
            }

            ConfigurationSection deviceSection = upsSection.GetSection("Device");
            if (object.ReferenceEquals(null, deviceSection))
            {
                return null;
            }

            if (log.IsInfoEnabled)
            {
                log.Info("Building UpsMonitor");
            }

            IUpsDevice upsDevice;
            ActivationFactory<IUpsDevice> activationFactory = GetUpsDeviceFactory();
            // The type is read from DeviceType and, as elsewhere, defaults to "Custom" with a
            // case-insensitive comparison.
            string deviceType = deviceSection.GetValue<string>("DeviceType", "Custom");
            if (String.Compare(deviceType, "Custom", true) == 0)
            {
                string typeName = deviceSection.GetValue<string>("CustomType");
                // Unlike the controller builders, this path neither checks CustomType for
                // emptiness nor catches factory exceptions, so any activation failure leaves
                // BuildUpsMonitor and ends the whole build. The device receives only the Device
                // section and the collection.
                upsDevice = activationFactory.MakeType(typeName, new object[] { deviceSection, devices });
            }
            else
            {
                // No catch surrounds Make either, so an unknown DeviceType propagates out of
                // MakeComponents.
                upsDevice = activationFactory.Make(deviceType, new object[] { deviceSection, devices });
            }

            UpsMonitor upsMonitor = null;
            // A monitor is created only around a non-null device, and the monitor itself is not
            // added to devices here.
            if (upsDevice != null)
            {
                upsMonitor = new UpsMonitor();
                upsMonitor.UpsDevice = upsDevice;
                // The polling interval is read from the outer UpsDevice section, not from Device,
                // and falls back to UpsMonitor.DefaultPollingInterval.
                int pollingInterval = upsSection.GetValue<int>("PollingInterval", UpsMonitor.DefaultPollingInterval);
                upsMonitor.PollingInterval = pollingInterval;
            }

            return upsMonitor;
        }

        #endregion

        #region Wands

        /// <summary>
        /// Build wand devices from configuration data.
        /// </summary>
        private static WandDeviceCollection BuildWands(ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            // The collection is created up front, so every return path gives a collection,
            // possibly empty, and never null.
            WandDeviceCollection wands = new WandDeviceCollection();

            // Look for the Wands section.
            ConfigurationSection section = config.GetSection(@"\Wands");
            if (object.ReferenceEquals(null, section))
            {
                return wands;
            }

            // Use each of the wand sections to produce a wand.
            ConfigurationSectionCollection wandSections = section.Sections;
            // A Wands section with no subsections returns the empty collection before anything is
            // logged.
            if (wandSections.Count <= 0)
            {
                return wands;
            }

            if (log.IsInfoEnabled)
            {
                log.Info("Building Wands");
            }

            ActivationFactory<IWandDevice> activationFactory = GetWandFactory();
            IWandDevice wand;
            foreach (ConfigurationSection wandSection in wandSections)
            {
                // Like the light sources, only subsections whose name contains "Wand"
                // (case-sensitive) are built. Others are skipped without a message.
                if (wandSection.Name.Contains("Wand"))
                {
                    string deviceType = wandSection.GetValue<string>("DeviceType", "Custom");
                    if (String.Compare(deviceType, "Custom", true) == 0)
                    {
                        string typeName = wandSection.GetValue<string>("CustomType");
                        // Wands get the section and devices but no HardwareInfo, and as in the UPS
                        // builder neither path catches factory exceptions.
                        wand = activationFactory.MakeType(typeName, new object[] { wandSection, devices });
                    }
                    else
                    {
                        wand = activationFactory.Make(deviceType, new object[] { wandSection, devices });
                    }

                    // Whatever the factory returned is added, in the order the subsections appear
                    // in the configuration.
                    wands.Add(wand);
                }
            }

            return wands;
        }

        /// <summary>
        /// Make sure the wand device activation factory is valid.
        /// </summary>
        private static ActivationFactory<IWandDevice> GetWandFactory()
        {
            if (wandDeviceFactory == null)
            {
                // CanWandDevice is the only registered wand type.
                InterfaceTypeConstraint constraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.Wand.IWandDevice");
                wandDeviceFactory = new ActivationFactory<IWandDevice>(constraint);
                wandDeviceFactory.Register(typeof(CanWandDevice));
            }
            return wandDeviceFactory;
        }

        /// <summary>
        /// Make sure the UPS device activation factory is valid.
        /// </summary>
        private static ActivationFactory<IUpsDevice> GetUpsDeviceFactory()
        {
            if (upsDeviceFactory == null)
            {
                InterfaceTypeConstraint constraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.Ups.IUpsDevice");
                upsDeviceFactory = new ActivationFactory<IUpsDevice>(constraint);
                // Three UPS device types are registered, and a non-Custom DeviceType must match
                // one of them.
                upsDeviceFactory.Register(typeof(TrippLiteCS1UpsDevice));
                upsDeviceFactory.Register(typeof(TrippLiteCS2UpsDevice));
                upsDeviceFactory.Register(typeof(MockUpsDevice));
            }
            return upsDeviceFactory;
        }

        #endregion

        #region Field Flattening

        /// <summary>
        /// Build the background reference components.
        /// </summary>
        /// <param name="config">The configuration data.</param>
        /// <returns>The FieldFlattener, if one is defined in the configuration data,
        /// or null if there is no field flattener.</returns>
        private static FieldFlattener BuildFieldFlattener(ConfigurationSettings config)
        {
            // Construction is delegated entirely to FieldFlattenerBuilder. No device collection is
            // passed, so nothing is registered in devices from here.
            return FieldFlattenerBuilder.BuildFieldFlattener(config);
        }

        #endregion

		#region Ring Spot

		private static IRingSpot BuildRingSpotDevice(ConfigurationSettings config, 
													 HardwareInfo hardwareInformation, 
													 HardwareDeviceCollection devices)
		{
			// Without a RingSpot section no ring spot device is built and the result is null.
			ConfigurationSection ringSpotSection = config.GetSection(@"\RingSpot");

			if (ringSpotSection == null)
			{
				return null;
			}

			// Ring spot device.
			if (log.IsInfoEnabled)
			{
				log.Info("Building RingSpotDevice.");
			}

			IRingSpot ringSpotDevice = null;
			ActivationFactory<IRingSpot> activationFactory = GetRingSpotFactory();

			// Ring spot reads DeviceType, like focus, and otherwise follows the
			// BuildZoomController dispatch and error handling.
			string controllerType = ringSpotSection.GetValue<string>("DeviceType", "Custom");
			if (String.Compare(controllerType, "Custom", true) == 0)
			{
				string typeName = ringSpotSection.GetValue<string>("CustomType");
				if (!String.IsNullOrEmpty(typeName))
				{
					ringSpotDevice = activationFactory.MakeType(typeName, new object[] { ringSpotSection, hardwareInformation, devices });
				}
			}
			else
			{
				try
				{
					ringSpotDevice = activationFactory.Make(controllerType, new object[] { ringSpotSection, hardwareInformation, devices });
				}
				catch (ActivationFactoryException afe)
				{
					log.Error(ExceptionFormatter.FormatDescription(afe));
				}
			}

			return ringSpotDevice;
		}

		/// <summary>
		/// Make sure the ring spot device activation factory is valid.
		/// </summary>
		/// <returns></returns>
		private static ActivationFactory<IRingSpot> GetRingSpotFactory()
		{
			if (ringSpotDeviceFactory == null)
			{
				InterfaceTypeConstraint interfaceConstraint;
				interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.RingSpot.IRingSpot");

				ringSpotDeviceFactory = new ActivationFactory<IRingSpot>(interfaceConstraint);
				// DMCanRingSpotDevice is the only registered ring spot type.
				ringSpotDeviceFactory.Register(typeof(DMCanRingSpotDevice));
			}

			return ringSpotDeviceFactory;
		}

		#endregion

        /// <summary>
        /// Make sure the hardware activation factory is valid.
        /// </summary>
        private static ActivationFactory<InstrumentHardware> GetHardwareFactory()
        {
            if (instrumentFactory == null)
            {
                // Instrument types are constrained by base class rather than by interface, so any
                // subclass of InstrumentHardware, including one loaded through HardwareAssembly,
                // is accepted.
                IsSubClassTypeConstraint constraint = new IsSubClassTypeConstraint(typeof(InstrumentHardware));
                instrumentFactory = new ActivationFactory<InstrumentHardware>(constraint);

                // Register the supplied instrument class types.
                instrumentFactory.Register(typeof(CanHardware));
                // CanHardware and CoreHardware are the two names the registered path can resolve.
                instrumentFactory.Register(typeof(CoreHardware));
            }

            return instrumentFactory;
        }


        #region Encoder

        private static IDmiEncoder BuildDmiEncoder(ConfigurationSettings config, 
													 HardwareInfo hardwareInformation, 
													 HardwareDeviceCollection devices)
        {
            // Without a DmiEncoder section no encoder is built and the result is null.
            ConfigurationSection cfg = config.GetSection(@"\DmiEncoder");

            if (cfg == null)
            {
                return null;
            }

            if (log.IsInfoEnabled)
            {
                log.Info("Building DMI Encoder Device.");
            }

            IDmiEncoder encoderDevice = null;

            ActivationFactory<IDmiEncoder> activationFactory = GetDmiEncoderFactory();

            // The type is read from DeviceType with the "Custom" default. Only
            // ActivationFactoryException from Make is caught and logged.
            string controllerType = cfg.GetValue<string>("DeviceType", "Custom");
            if (String.Compare(controllerType, "Custom", true) == 0)
            {
                string typeName = cfg.GetValue<string>("CustomType");
                if (!String.IsNullOrEmpty(typeName))
                {
                    // The encoder is constructed from the section and devices only. Unlike the
                    // controllers, it does not receive the HardwareInfo.
                    encoderDevice = activationFactory.MakeType(typeName, new object[] { cfg, devices });
                }
            }
            else
            {
                try
                {
                    encoderDevice = activationFactory.Make(controllerType, new object[] { cfg, devices });
                }
                catch (ActivationFactoryException afe)
                {
                    log.Error(ExceptionFormatter.FormatDescription(afe));
                }
            }

            return encoderDevice;
        }


        private static ActivationFactory<IDmiEncoder> GetDmiEncoderFactory()
        {
            if (dmiEncoderFactory == null)
            {
                InterfaceTypeConstraint interfaceConstraint;
                // The constraint names the encoder interface by full name, and CanCoderDmiEncoder
                // is the only registered type.
                interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.IDmiEncoder");

                dmiEncoderFactory = new ActivationFactory<IDmiEncoder>(interfaceConstraint);
                dmiEncoderFactory.Register(typeof(CanCoderDmiEncoder));
            }
            return dmiEncoderFactory;
        }

        #endregion

		#region Radius Scale

		/// <summary>
		/// Builds the radius scale device.
		/// </summary>
		/// <param name="config">The config.</param>
		/// <param name="motionController">The motion controller.</param>
		/// <param name="devices">The devices.</param>
		/// <returns></returns>
		private static IRadiusScale BuildRadiusScale(ConfigurationSettings config,
													 IController motionController,
													 HardwareDeviceCollection devices)
		{
			// This message is logged before the section check, so it appears even when no radius
			// scale is configured.
			if (log.IsInfoEnabled)
			{
				log.Info("Building Radius Scale Device.");
			}

			ConfigurationSection radiusScaleSection = config.GetSection(@"\RadiusScale");
			if (radiusScaleSection == null)
			{
				return null;
			}

			IRadiusScale radiusScaleDevice = null;
			// The local variable has the same name as the static field and holds the same factory
			// object that GetRadiusScaleFactory stores there.
			ActivationFactory<IRadiusScale> radiusScaleFactory = GetRadiusScaleFactory();

			string controllerType = radiusScaleSection.GetValue<string>("DeviceType", "Custom");
			if (String.Compare(controllerType, "Custom", true) == 0)
			{
				string typeName = radiusScaleSection.GetValue<string>("CustomType");
				if (!String.IsNullOrEmpty(typeName))
				{
					// The motion controller built earlier takes the HardwareInfo's place in the
					// arguments. It is null when the configuration has no Motion section.
					radiusScaleDevice = radiusScaleFactory.MakeType(typeName, new object[] { radiusScaleSection, motionController, devices });
				}
			}
			else
			{
				try
				{
					radiusScaleDevice = radiusScaleFactory.Make(controllerType, new object[] { radiusScaleSection, motionController, devices });
				}
				catch (ActivationFactoryException afe)
				{
					log.Error(ExceptionFormatter.FormatDescription(afe));
				}
			}

			return radiusScaleDevice;
		}

		/// <summary>
		/// Gets the radius scale factory.
		/// </summary>
		/// <returns></returns>
		private static ActivationFactory<IRadiusScale> GetRadiusScaleFactory()
		{
			if (radiusScaleFactory == null)
			{
				InterfaceTypeConstraint interfaceConstraint;
				interfaceConstraint = new InterfaceTypeConstraint(@"Ellalin.Metrology.Hardware.RadiusScale.IRadiusScale");

				radiusScaleFactory = new ActivationFactory<IRadiusScale>(interfaceConstraint);
				// FiveAxisRadiusScale and ManualRadiusScale are the two registered radius scale
				// types.
				radiusScaleFactory.Register(typeof(FiveAxisRadiusScale));
				radiusScaleFactory.Register(typeof(ManualRadiusScale));
			}
			return radiusScaleFactory;
		}

		#endregion
	}
}
