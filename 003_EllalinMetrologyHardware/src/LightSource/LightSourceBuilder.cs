/*
 * Assembles a LightSource from one configuration section, made of an optional Info subsection and
 * three optional component subsections. A factory turns each component subsection into an object.
 * A type key such as ControllerType selects the type and defaults to "Custom". For "Custom", a
 * type name is read from CustomType and made directly; any other value selects a registered type.
 * Each component receives its own subsection and the device collection, which matches constructors
 * like CanLedLightLevelController's. The three factories are static, built on first use and shared
 * by all calls.
 */
namespace Ellalin.Metrology.Hardware.LightSource
{
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    public sealed class LightSourceBuilder
    {
        /// <summary>
        /// Created lazily by GetSourceControllerFactory; it stays null until the first source
        /// controller is built.
        /// </summary>
        private static ActivationFactory<ILightSourceController> sourceControllerFactory;

        private static ActivationFactory<ILightLevelController> levelControllerFactory;

        private static ActivationFactory<IBeamAttenuator> beamAttenuatorFactory;

        private LightSourceBuilder()
        {
        }

        /// <summary>
        /// A missing subsection gives a null part rather than an error, so the resulting
        /// LightSource can lack its info, source controller, level controller or attenuator. An
        /// exception from any builder ends the call before the LightSource is created.
        /// </summary>
        public static LightSource MakeLightSource(ConfigurationSection configSection, HardwareDeviceCollection devices)
        {
            string sectionId = configSection.SectionId;
            LightSourceInfo info = BuildInfo(configSection);
            ILightSourceController sourceController = BuildSourceController(configSection, devices);
            ILightLevelController levelController = BuildLevelController(configSection, devices);
            IBeamAttenuator attenuator = BuildBeamAttenuator(configSection, devices);

            return new LightSource(sectionId, info, sourceController, levelController, attenuator);
        }

        private static LightSourceInfo BuildInfo(ConfigurationSection configSection)
        {
            // When there is no Info subsection, the light source gets a null LightSourceInfo.
            ConfigurationSection infoSection = configSection.GetSection("\\Info");
            if (!object.ReferenceEquals(infoSection, null))
            {
                return new LightSourceInfo(infoSection);
            }

            return null;
        }

        private static ILightSourceController BuildSourceController(ConfigurationSection configSection, HardwareDeviceCollection devices)
        {
            ILightSourceController controller = null;

            ActivationFactory<ILightSourceController> factory = LightSourceBuilder.GetSourceControllerFactory();
            ConfigurationSection sourceConfig = configSection.GetSection("\\SourceController");
            if (sourceConfig != null)
            {
                // The comparison below ignores case, so "custom" also takes the custom path, and
                // so does a section with no ControllerType entry.
                string controllerType = sourceConfig.GetValue("ControllerType", "Custom");
                if (string.Compare(controllerType, "Custom", true) == 0)
                {
                    string customType = sourceConfig.GetValue("CustomType");
                    // The type named in CustomType is activated with the subsection and the device
                    // collection as constructor arguments.
                    controller = factory.MakeType(customType, new object[] { sourceConfig, devices });
                }
                else
                {
                    // Any other value is looked up as a key among the factory's registered types.
                    controller = factory.Make(controllerType, new object[] { sourceConfig, devices });
                }
            }

            return controller;
        }

        private static ILightLevelController BuildLevelController(ConfigurationSection configSection, HardwareDeviceCollection devices)
        {
            ILightLevelController controller = null;

            ActivationFactory<ILightLevelController> factory = LightSourceBuilder.GetLevelControllerFactory();
            ConfigurationSection levelConfig = configSection.GetSection("\\LightLevelController");
            if (levelConfig != null)
            {
                string controllerType = levelConfig.GetValue("ControllerType", "Custom");
                if (string.Compare(controllerType, "Custom", true) == 0)
                {
                    string customType = levelConfig.GetValue("CustomType");
                    // As for source controllers, the custom path builds the type named in
                    // CustomType from the level subsection and the device collection.
                    controller = factory.MakeType(customType, new object[] { levelConfig, devices });
                }
                else
                {
                    // For example, ControllerType "CanLed" resolves to CanLedLightLevelController,
                    // which is registered in GetLevelControllerFactory and carries that key in its
                    // ActivationFactory attribute.
                    controller = factory.Make(controllerType, new object[] { levelConfig, devices });
                }
            }

            return controller;
        }

        private static IBeamAttenuator BuildBeamAttenuator(ConfigurationSection configSection, HardwareDeviceCollection devices)
        {
            IBeamAttenuator controller = null;

            ActivationFactory<IBeamAttenuator> factory = LightSourceBuilder.GetBeamAttenuatorFactory();
            ConfigurationSection attenuatorConfig = configSection.GetSection("\\BeamAttenuator");
            if (attenuatorConfig != null)
            {
                // Attenuators read their key from AttenuatorType rather than ControllerType. The
                // custom or registered choice works the same way.
                string attenuatorType = attenuatorConfig.GetValue("AttenuatorType", "Custom");
                if (string.Compare(attenuatorType, "Custom", true) == 0)
                {
                    string customType = attenuatorConfig.GetValue("CustomType");
                    controller = factory.MakeType(customType, new object[] { attenuatorConfig, devices });
                }
                else
                {
                    controller = factory.Make(attenuatorType, new object[] { attenuatorConfig, devices });
                }
            }

            return controller;
        }

        private static ActivationFactory<ILightSourceController> GetSourceControllerFactory()
        {
            // The factory is built and given its default types only once. Later calls return the
            // same instance along with any types registered on it since.
            if (LightSourceBuilder.sourceControllerFactory == null)
            {
                // The constraint is keyed by the interface's full type name, so the factory
                // accepts only types implementing ILightSourceController.
                InterfaceTypeConstraint sourceControllerType = new InterfaceTypeConstraint(typeof(ILightSourceController).ToString());
                LightSourceBuilder.sourceControllerFactory = new ActivationFactory<ILightSourceController>(sourceControllerType);

                // create CAN led controller on the fly if RegisterTypes was not called for us.
                LightSourceBuilder.sourceControllerFactory.Register(typeof(Ellalin.Metrology.Hardware.LightSource.CanLedLightSourceController));
                // Both default source controller types are registered here, so their keys resolve
                // without any outside registration.
                LightSourceBuilder.sourceControllerFactory.Register(typeof(Ellalin.Metrology.Hardware.LightSource.BridgeAuxiliaryLightSourceController));
            }

            return LightSourceBuilder.sourceControllerFactory;
        }

        private static ActivationFactory<ILightLevelController> GetLevelControllerFactory()
        {
            if (LightSourceBuilder.levelControllerFactory == null)
            {
                InterfaceTypeConstraint sourceControllerType = new InterfaceTypeConstraint(typeof(ILightLevelController).ToString());
                LightSourceBuilder.levelControllerFactory = new ActivationFactory<ILightLevelController>(sourceControllerType);

                // create CAN led wheel on the fly if RegisterTypes was not called for us.
                LightSourceBuilder.levelControllerFactory.Register(typeof(Ellalin.Metrology.Hardware.LightSource.CanLedLightLevelController));
                // Registers both default level controller types, including the CAN LED controller
                // reached by the "CanLed" key.
                LightSourceBuilder.levelControllerFactory.Register(typeof(Ellalin.Metrology.Hardware.LightSource.CanNdWheelLightLevelController));
            }

            return LightSourceBuilder.levelControllerFactory;
        }

        private static ActivationFactory<IBeamAttenuator> GetBeamAttenuatorFactory()
        {
            if (LightSourceBuilder.beamAttenuatorFactory == null)
            {
                InterfaceTypeConstraint beamAttenuatorType = new InterfaceTypeConstraint(typeof(IBeamAttenuator).ToString());
                LightSourceBuilder.beamAttenuatorFactory = new ActivationFactory<IBeamAttenuator>(beamAttenuatorType);

                // create CAN diffuser wheel on the fly if RegisterTypes was not called for us.
                LightSourceBuilder.beamAttenuatorFactory.Register(typeof(Ellalin.Metrology.Hardware.LightSource.CanDiffuserDiskBeamAttenuator));
            }

            // Later calls reuse this instance together with its registered diffuser disk type.
            return LightSourceBuilder.beamAttenuatorFactory;
        }
    }
}
