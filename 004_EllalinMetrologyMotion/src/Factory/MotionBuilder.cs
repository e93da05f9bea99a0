/*
 * Builds a motion controller object graph from a hierarchical configuration file, handing each
 * configured part to a motion factory. BuildController finds the Motion and Controller sections,
 * and CreateController asks a factory for the controller and then for every axis and nested
 * coordinate system beneath it. The optional pendent is attached last. GetFactory chooses a
 * factory per section from its FactoryType value and serves it from a cache shared by every build
 * run on the same builder instance, so a custom factory type is loaded and created only once.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Acs;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Factory
{
    public class MotionBuilder
    {
        /// <summary>
        /// Cache of factories: each built-in factory is stored twice, under its MotionFactoryType
        /// value and under its assembly-qualified type name, and custom factories are added lazily
        /// under their CustomFactory string. Hashtable.Add throws on a duplicate key.
        /// </summary>
        private readonly System.Collections.Hashtable factories;
        private static readonly ILog log =
            LogManager.GetLogger(typeof(MotionBuilder));
        
        /// <summary>
        /// Section names keep a leading backslash because they are passed as section paths; the
        /// child-section lookup strips it only when reporting a missing section.
        /// </summary>
        private static readonly string MotionSection = "\\Motion";
        private static readonly string AxesSection = "\\Axes";
        private static readonly string ControllerSection = "\\Controller";
        private static readonly string CoordinateSystemsSection = "\\CoordinateSystems";
        private static readonly string PendentSection = "\\MotionPendent";
        private static readonly string FactoryTypeParam = "FactoryType";
        private static readonly string CustomFactoryParam = "CustomFactory";

        public MotionBuilder()
        {
            factories = new System.Collections.Hashtable();

            // Registering under the assembly-qualified name as well means a Custom section whose
            // CustomFactory names one of these built-in types reuses this instance rather than
            // creating a new one.
            var factory = new CanMotionFactory();
            factories.Add(MotionFactoryType.EllalinCan, factory);
            factories.Add(factory.GetType().AssemblyQualifiedName, factory);

            var acsFactory = new AcsMotionFactory();
            factories.Add(MotionFactoryType.EllalinAcs, acsFactory);
            factories.Add(acsFactory.GetType().AssemblyQualifiedName, acsFactory);

            var coordinatedFactory = new CoordinatedMotionFactory();
            factories.Add(MotionFactoryType.EllalinVirtual, coordinatedFactory);
            factories.Add(coordinatedFactory.GetType().AssemblyQualifiedName, coordinatedFactory);

            var mockFactory = new MockMotionFactory();
            factories.Add(MotionFactoryType.EllalinSimulated, mockFactory);
            factories.Add(mockFactory.GetType().AssemblyQualifiedName, mockFactory);

            var comotionFactory = new ComotionFactory();
            factories.Add(MotionFactoryType.EllalinComotion, comotionFactory);
            factories.Add(comotionFactory.GetType().AssemblyQualifiedName, comotionFactory);
        }

        /// <summary>
        /// Builds a controller from a file, delegating to the ConfigurationSettings overload once a
        /// path that exists is found.
        /// </summary>
        public IController BuildController(string fileName,
                                           string configurationPath,
                                           HardwareDeviceCollection devices)
        {
            var file = fileName;
            // fileName is first tried as given, relative or absolute, before configurationPath is
            // used as a fallback folder.
            if(!File.Exists(file))
            {
                // For example, "motion.cfg" with configurationPath "C:\cfg" becomes
                // "C:\cfg\motion.cfg" on Windows.
                file = configurationPath + Path.DirectorySeparatorChar + fileName;
                if(!File.Exists(file))
                {
                    // The exception reports the fileName the caller passed, not the combined path
                    // that was tried second.
                    throw new FileNotFoundException("File not found.", fileName);
                }
            }

            return BuildController(new ConfigurationSettings(file), devices);
        }

        /// <summary>
        /// Returns null rather than throwing when the controller factory fails, so callers must
        /// check the result; missing sections and null arguments still throw.
        /// </summary>
        public IController BuildController(ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            // Builds a message such as "Building controller - config = a.cfg; device count = 2",
            // then on a new line "Device 1 - ID String = X, Device 2 - ID String = Y", listing
            // devices from 1.
            if(log.IsDebugEnabled)
            {
                var msg = new StringBuilder();
                msg.Append("Building controller - config = ");
                if(config == null)
                {
                    msg.Append("null; ");
                }
                else
                {
                    msg.AppendFormat("{0}; ", config.FileName);
                }
                msg.Append("device count = ");
                if(devices == null)
                {
                    msg.Append("null");
                }
                else
                {
                    msg.Append(devices.Count.ToString());
                }

                msg.AppendLine();

                if(devices != null)
                {
                    for(var i = 0; i < devices.Count; i++)
                    {
                        var device = devices[i];
                        if(i > 0)
                        {
                            msg.Append(", ");
                        }
                        msg.AppendFormat("Device {0} - ID String = {1}",
                                         (i + 1).ToString(CultureInfo.CurrentCulture),
                                         device.DeviceIdString);
                    }
                }

                log.Debug(msg.ToString());
            }

            if(config is null)
            {
                if(log.IsDebugEnabled)
                {
                    log.Debug("BuildController - config is null");
                }

                throw new ArgumentNullException("config");
            }

            if(devices is null)
            {
                if(log.IsDebugEnabled)
                {
                    log.Debug("BuildController - devices is null");
                }

                throw new ArgumentNullException("devices");
            }

            if(log.IsDebugEnabled)
            {
                log.Debug("Getting motion section");
            }
            // The private GetSection overloads throw SectionNotFoundException themselves when the
            // section is absent.
            var motionSection = GetSection(config, MotionSection);
            if(motionSection is null)
            {
                if(log.IsWarnEnabled)
                {
                    log.WarnFormat("Cannot find section: {0}", MotionSection);
                }

                throw new SectionNotFoundException(MotionSection);
            }

            if(log.IsDebugEnabled)
            {
                log.Debug("Getting controller section");
            }

            var controllerSection = GetSection(motionSection, ControllerSection);
            if(controllerSection is null)
            {
                if(log.IsWarnEnabled)
                {
                    log.WarnFormat("Cannot find section: {0}", ControllerSection);
                }

                throw new SectionNotFoundException(ControllerSection);
            }

            IController controller;
            // Only failures inside CreateController are caught here: they are logged as a warning
            // and turned into a null result.
            try
            {
                if(log.IsDebugEnabled)
                {
                    log.Debug("Creating controller");
                }
                controller = CreateController(controllerSection, devices);
            }
            catch(Exception ex)
            {
                if(log.IsWarnEnabled)
                {
                    var message = ExceptionFormatter.FormatDescription(
                        "Error creating controller", ex);
                    log.Warn(message, ex);
                }
                return null;
            }

            // The pendent is optional, so the section is read directly instead of through the
            // throwing helper, and its absence only logs a warning.
            var pendentSection = motionSection.GetSection(PendentSection);
            if(pendentSection is null && log.IsWarnEnabled)
            {
                log.WarnFormat("Cannot find section: {0}", PendentSection);
            }

            if(!(pendentSection is null))
            {
                // A pendent that fails to build is logged and skipped; the controller is still
                // returned with its Pendent left unset.
                try
                {
                    if(log.IsDebugEnabled)
                    {
                        log.Debug("Creating pendent");
                    }
                    controller.Pendent = CreatePendent(pendentSection, controller, devices);
                }
                catch(Exception ex)
                {
                    if(log.IsWarnEnabled)
                    {
                        var message = ExceptionFormatter.FormatDescription(
                            "Error creating pendent", ex);
                        log.Warn(message, ex);
                    }
                }
            }

            return controller;
        }

        /// <summary>
        /// Creates the controller with the factory named in controllerSection, then each child
        /// section of the optional Axes section becomes an axis built by that axis section's own
        /// factory, which may differ from the controller's.
        /// </summary>
        public IController CreateController(
            ConfigurationSection controllerSection, 
            HardwareDeviceCollection devices)
        {
            if (controllerSection is null)
            {
                throw new ArgumentNullException("controllerSection");
            }

            if (devices is null)
            {
                throw new ArgumentNullException("devices");
            }

            var factory = GetFactory(controllerSection);
            var controller = factory.CreateController(controllerSection, devices);

            var axesSection = controllerSection.GetSection(AxesSection);
            if(!(axesSection is null))
            {
                foreach(var axisSection in axesSection.Sections)
                {
                    if(log.IsDebugEnabled)
                    {
                        log.DebugFormat("Creating axis: {0}", axisSection.Name);
                    }
                    factory = GetFactory(axisSection);
                    var axis = factory.CreateAxis(axisSection, controller, devices);
                    // The axis joins controller.Axes before its coordinate systems are built, so a
                    // failure in a coordinate system leaves the axis already attached.
                    controller.Axes.Add(axis);

                    var coordinateSysSection = axisSection.GetSection(CoordinateSystemsSection);
                    if(!ReferenceEquals(null, coordinateSysSection))
                    {
                        foreach(var csSection in coordinateSysSection.Sections)
                        {
                            // Top-level coordinate systems take the axis itself as their parent;
                            // nested ones are handled by the recursion in CreateCoordinateSystem.
                            CreateCoordinateSystem(csSection, axis, axis, devices);

                        }
                    }
                }
            }
            return controller;
        }

        /// <summary>
        /// The pendent's factory comes from the pendent section's own FactoryType, independent of
        /// the controller's factory.
        /// </summary>
        public IPendent CreatePendent(
            ConfigurationSection pendentSection, 
            IController controller,
            HardwareDeviceCollection devices)
        {
            var factory = GetFactory(pendentSection);
            var pendent = factory.CreatePendent(pendentSection, controller, devices);

            return pendent;
        }

        /// <summary>
        /// Resolves the factory for a section: FactoryType is required and parsed
        /// case-insensitively; for Custom, the CustomFactory type name becomes the cache key, so
        /// two sections naming the same type share one instance.
        /// </summary>
        private IMotionFactory GetFactory(ConfigurationSection section)
        {
            var factoryTypeString = section.GetValue(MotionBuilder.FactoryTypeParam);
            if(factoryTypeString is null)
            {
                throw new ParameterNotFoundException(
                    MotionBuilder.FactoryTypeParam);
            }

            var factoryType = ParseFactoryType(factoryTypeString, section.Name);
            object key = factoryType;
            if(factoryType == MotionFactoryType.Custom)
            {
                factoryTypeString = section.GetValue(MotionBuilder.CustomFactoryParam);
                if(factoryTypeString is null)
                {
                    throw new ParameterNotFoundException(
                        MotionBuilder.CustomFactoryParam);
                }
                key = factoryTypeString;
            }

            IMotionFactory factory;
            if(factories.ContainsKey(key))
            {
                factory = (IMotionFactory)factories[key];
            }
            else
            {
                // A factory not yet cached is loaded by type name and built through its public
                // parameterless constructor; the cast throws if the type does not implement
                // IMotionFactory, and the cache is only updated after creation succeeds.
                var type = GetCustomFactoryType(factoryTypeString, section.Name);
                factory = (IMotionFactory)System.Activator.CreateInstance(type);
                factories.Add(key, factory);
            }
            return factory;
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException for an unknown or empty name; that is rewrapped as a
        /// MotionException whose message lists every valid MotionFactoryType name, one per line.
        /// </summary>
        private static MotionFactoryType ParseFactoryType(
            string value, string sectionName)
        {
            try
            {
                return (MotionFactoryType)Enum.Parse(
                    typeof(MotionFactoryType), value, true);
            }
            catch(ArgumentException ex)
            {
                var msg = new StringBuilder();
                msg.AppendFormat(
                    "The {0} value ({1}) in section {2} is unknown\n",
                    MotionBuilder.FactoryTypeParam, value, sectionName);
                msg.Append("Use one of the following values:");
                foreach(var name in Enum.GetNames(typeof(MotionFactoryType)))
                {
                    msg.AppendFormat("\n    {0}", name);
                }

                throw new MotionException(msg.ToString(), ex);
            }
        }

        /// <summary>
        /// Type.GetType is called with throwOnError, so an unknown type raises TypeLoadException
        /// instead of returning null; it and TargetInvocationException become MotionException,
        /// while other exception types pass through unchanged.
        /// </summary>
        private static Type GetCustomFactoryType(string typeName, string sectionName)
        {
            try
            {
                return Type.GetType(typeName, true);
            }
            catch(TypeLoadException ex)
            {
                var message = string.Format(
                "Invalid {0} in section {1}:\n{0} = {2}",
                MotionBuilder.CustomFactoryParam, sectionName,
                typeName);

                throw new MotionException(message, ex);
            }
            catch(System.Reflection.TargetInvocationException ex)
            {
                var message = string.Format(
                    "Problem loading {0} in section {1}:\n{0} = {2}",
                    MotionBuilder.CustomFactoryParam, sectionName, 
                    typeName);
                throw new MotionException(message, ex);
            }
        }

        /// <summary>
        /// Top-level lookup: a missing section is reported with its name including the leading
        /// backslash.
        /// </summary>
        private static ConfigurationSection GetSection(
            ConfigurationSettings settings, string name)
        {
            var section = settings.GetSection(name);
            if(ReferenceEquals(null, section))
            {
                throw new SectionNotFoundException(name);
            }

            return section;
        }

        /// <summary>
        /// Child lookup: a missing section is reported with the leading backslash removed, e.g.
        /// "\Controller" is reported as "Controller".
        /// </summary>
        private static ConfigurationSection GetSection(
            ConfigurationSection section, string name)
        {
            var childSection = section.GetSection(name);
            if(ReferenceEquals(null, childSection))
            {
                throw new SectionNotFoundException(name.TrimStart('\\'));
            }

            return childSection;
        }

        /// <summary>
        /// Builds a coordinate system and, depth first, all its nested ones; every level is added
        /// to the same flat axis.CoordinateSystems list, with each parent added before its
        /// children.
        /// </summary>
        private void CreateCoordinateSystem(
            ConfigurationSection csSection, IAxisBase parent,
            IAxis axis, HardwareDeviceCollection devices)
        {
            var factory = GetFactory(csSection);
            // Each nested section may name its own factory, since GetFactory is called again for
            // every coordinate system section.
            var coords = factory.CreateCoordinateSystem(csSection, parent, devices);
            axis.CoordinateSystems.Add(coords);

            foreach(var childCsSection in csSection.Sections)
            {
                // The new system becomes the parent for its child sections, while axis stays the
                // same so all levels collect on one axis; for A containing B containing C, the
                // list gets A, B, C, with parents the axis, A and B.
                CreateCoordinateSystem(childCsSection, coords, axis, devices);
            }
        }
    }
}
