/*
 * Builds the frame-grabbing acquisition system and its optional parts from the FrameGrabbing
 * section of the configuration settings. BuildAcquisitionSystem runs first and returns null when
 * that section is absent. Its result is then passed to BuildTriggerController and BuildExtensions,
 * and both return null for a null system. The trigger controller comes from the TriggerController
 * subsection and is attached to the system, while each subsection of Extensions yields one
 * extension whose other keys are applied to it as named members. Both kinds of object are created
 * through ActivationFactory instances held in static fields and built on first use.
 */
using System;
using System.Collections.ObjectModel;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Hardware.Can;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public static class AcquisitionSystemBuilder
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (AcquisitionSystemBuilder));
        /// <summary>
        /// Created by the first call to GetTriggerFactory and reused after that, so
        /// CanTriggerController is registered on it only once.
        /// </summary>
        private static ActivationFactory<ITriggerController> triggerFactory;
        /// <summary>
        /// Created by the first call to GetExtensionBuilder; nothing is registered on it here, so
        /// extensions are made only through MakeType with the name from the section's Type key.
        /// </summary>
        private static ActivationFactory<IAcquisitionSystemExtension> extensionBuilder;


        [CLSCompliant(false)]
        public static IAcquisitionSystem BuildAcquisitionSystem(ConfigurationSettings config, HardwareInfo hardwareInformation)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Building AcquisitionSystem.");
            }

            IAcquisitionSystem acqSystem = null;
            const string sectionName = "FrameGrabbing";

            ConfigurationSection section = config.GetSection(sectionName);
            // Without a FrameGrabbing section no system is built and null is returned, and the
            // other two Build methods then do nothing for that null system.
            if (section != null)
            {
                acqSystem = new AcquisitionSystem();
                // The second path is the section's DevPath value, or an empty string when that key
                // is absent.
                acqSystem.SetConfigurationPaths(hardwareInformation.ConfigurationPath, section.GetValue("DevPath", ""));
                acqSystem.AddModules(section);
            }

            return acqSystem;
        }


        [CLSCompliant(false)]
        public static ITriggerController BuildTriggerController(IAcquisitionSystem acqSystem, ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Building trigger controller.");
            }

            ITriggerController triggerController = null;

            // A null system, such as BuildAcquisitionSystem returns when no FrameGrabbing section
            // exists, gives a null controller and nothing is assigned.
            if (null != acqSystem)
            {
                const string section = "FrameGrabbing";
                ConfigurationSection fgConfig = config.GetSection(section);
                if (null != fgConfig)
                {
                    triggerController = MakeTriggerController(fgConfig, devices);
                    // The assignment happens even when MakeTriggerController returns null because
                    // there is no TriggerController subsection, so the system's controller is then
                    // set to null.
                    acqSystem.TriggerController = triggerController;
                }
            }

            return triggerController;
        }
        
        [CLSCompliant(false)]
        public static Collection<IAcquisitionSystemExtension> BuildExtensions(IAcquisitionSystem acqSystem, ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Building acquisition system extensions.");
            }

            if (null == acqSystem)
            {
                return null;
            }

            // Extensions are appended to the collection obtained from acqSystem.SystemExtensions,
            // and that collection is what this method returns.
            Collection<IAcquisitionSystemExtension> extensions = acqSystem.SystemExtensions;

            const string fg_section = "FrameGrabbing";
            ConfigurationSection fgConfig = config.GetSection(fg_section);
            if (null != fgConfig)
            {
                const string ext_section = "Extensions";
                ConfigurationSection extensionConfig = fgConfig.GetSection(ext_section);
                if (null != extensionConfig)
                {
                    // Each child section of FrameGrabbing/Extensions becomes one extension, added
                    // in the order the sections are enumerated.
                    foreach (ConfigurationSection section in extensionConfig.Sections)
                    {
                        IAcquisitionSystemExtension extension = MakeExtension(section);
                        extensions.Add(extension);
                    }
                }
            }

            return extensions;
        }


        /// <summary>
        /// Builds the controller factory on first use, limited to types that implement
        /// ITriggerController, and registers CanTriggerController, the only type registered in this
        /// class, for use by Make with a ControllerType name.
        /// </summary>
        private static ActivationFactory<ITriggerController> GetTriggerFactory()
        {
            if (null == triggerFactory)
            {
                const string iTriggerConInterfaceType = @"Ellalin.Metrology.Hardware.FrameGrabbing.ITriggerController";
                var constraints = new ITypeConstraint[] { new InterfaceTypeConstraint(iTriggerConInterfaceType) };

                triggerFactory = new ActivationFactory<ITriggerController>(constraints);
                triggerFactory.Register(typeof (CanTriggerController));
            }
            return triggerFactory;
        }


        /// <summary>
        /// Makes a <see cref="ITriggerController"/> implementation base on the information 
        /// passed in the configuration settings.
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        private static ITriggerController MakeTriggerController(ConfigurationSection configuration, 
                                                      HardwareDeviceCollection devices)
        {
            ITriggerController triggerController = null;

            ConfigurationSection section = configuration.GetSection("TriggerController");
            if (null != section)
            {
                ActivationFactory<ITriggerController> factory = GetTriggerFactory();

                // ControllerType defaults to Custom, so a section without that key must give the
                // type name in CustomType.
                string trigConType = section.GetValue("ControllerType", "Custom");
                // if we don't have a known type, then the user will have the one
                // they wish to use as a custom type.
                if (trigConType == "Custom")
                {
                    string customType = section.GetValue("CustomType");
                    // Both branches hand the factory the same two arguments, the TriggerController
                    // subsection and the device collection, so any controller type must accept
                    // them in that order.
                    triggerController = factory.MakeType(customType, new object[] { section, devices });
                }
                else // make a known type.
                {
                    triggerController = factory.Make(trigConType, new object[] { section, devices });
                }
            }
            return triggerController;
        }


        private static ActivationFactory<IAcquisitionSystemExtension> GetExtensionBuilder()
        {
            if (null == extensionBuilder)
            {
                const string iExtensionTypeName = "Ellalin.Metrology.Hardware.FrameGrabbing.IAcquisitionSystemExtension";
                var constraints = new ITypeConstraint[] { new InterfaceTypeConstraint(iExtensionTypeName) };

                extensionBuilder = new ActivationFactory<IAcquisitionSystemExtension>(constraints);
            }

            return extensionBuilder;
        }


        /// <summary>
        /// Makes a <see cref="IAcquisitionSystemExtension"/> based on a configuration section.
        /// </summary>
        /// <param name="section">The section defining the extension.</param>
        /// <returns>A <see cref="IAcquisitionSystemExtension"/>.</returns>
        private static IAcquisitionSystemExtension MakeExtension(ConfigurationSection section)
        {
            var excludedProperties = new System.Collections.Generic.List<string>();
            // Type chooses the class to create, so it is kept out of the member assignments done
            // by SetParameters.
            excludedProperties.Add("Type");

            IAcquisitionSystemExtension extension = null;

            if (null != section)
            {
                ActivationFactory<IAcquisitionSystemExtension> factory = GetExtensionBuilder();
                // A missing Type key gives the name Unknown, which is passed to MakeType as it
                // stands.
                string extensionType = section.GetValue("Type", "Unknown");
                // The extension is made with no arguments and then configured key by key from the
                // same section.
                extension = factory.MakeType(extensionType, new object[0]);
                SetParameters(section, extension, excludedProperties);
            }
            return extension;
        }


        /// <summary>
        /// Assigns parameters from the <see cref="ConfigurationSettings"/> 
        /// file to the <paramref name="device"/>.
        /// </summary>
        /// <param name="section">A collection of parameters that define values to be assigned.</param>
        /// <param name="device">The device on which to assign the values.</param>
        /// <param name="excludedProperties">A properties in the <paramref name="section"/> that 
        /// should not be applied as properties.</param>
        private static void SetParameters(ConfigurationSection section, object device,
            System.Collections.Generic.ICollection<string> excludedProperties)
        {
            object result = default(object);

            // A null section leaves the target untouched.
            if (null != section)
            {
                foreach (ConfigurationKey keyPair in section.Parameters)
                {
                    if (false == excludedProperties.Contains(keyPair.Key))
                    {
                        // Each key that is not excluded is used as a member name on the target,
                        // with its value as the argument; the status and result from TryInvoke are
                        // not used here.
                        DynamicCall.TryInvoke(device, keyPair.Key, keyPair.Value, out result);
                    }
                }
            }
        }
    }
}
