/*
 * Builds one motion controller from a configuration section: it creates the first base controller
 * listed under BaseControllers, copies that controller's axes into its own collection, and
 * re-raises its Fault and FaultCleared events as if they came from itself. Each child of
 * VirtualAxisGroups becomes a named VirtualAxisGroup that receives this controller, and
 * GetMotion(name) hands those groups out. Configuration, initialization state, halting and
 * disposal all go to the base controller, so the constructor must set it before any other member
 * is used. Initialize starts the base controller, then the pendent, then every group, in that
 * order.
 */
using System;
using System.Collections.Generic;

using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Factory;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// Define a class that groups axes from multiple controllers into virtual
    /// axis groups that can function as a group.
    /// </summary>
    public class CoordinatedMotionController : IController
    {
        #region Constructors

        /// <summary>
        /// Use this constructor.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="devices"></param>
        internal CoordinatedMotionController(ConfigurationSection section, HardwareDeviceCollection devices)
        {
            // One builder serves every section below, turning a configuration section and the
            // hardware devices into a concrete controller.
            var builder = new MotionBuilder();

            ConfigurationSection baseContSection = section.GetSection("BaseControllers");

            // A missing or empty section throws here, so the loop below always runs at least once
            // and baseController is never null after construction.
            if (baseContSection == null || baseContSection.Sections.Count == 0)
                throw new SectionNotFoundException("BaseControllers", "No base controller found");

            // Only the first child section is used, because the break ends the loop after one
            // controller; any further base controllers in the configuration are ignored.
            foreach (ConfigurationSection controllerSection in baseContSection.Sections)
            {
                IController controller = builder.CreateController(controllerSection, devices);
                foreach (IAxis axis in controller.Axes)
                {
                    axes.Add(axis);
                }
                // These handlers re-raise faults with this controller as sender, so listeners need
                // no reference to the base controller.
                controller.Fault += baseController_Fault;
                controller.FaultCleared += baseController_FaultCleared;
                baseController = controller;
                break;   // in future could support multiple base controllers
            }

            // Virtual groups are optional and are built only after the axes and base controller
            // are set, so the instance handed to each group already has both.
            ConfigurationSection virtAxGrpSection = section.GetSection("VirtualAxisGroups");
            if (virtAxGrpSection != null)
            {
                foreach (ConfigurationSection cs in virtAxGrpSection.Sections)
                {
                    var group = new VirtualAxisGroup(cs, this);
                    // Groups are keyed by section name, and Dictionary.Add throws
                    // ArgumentException if two sections share a name, which aborts construction.
                    virtualAxisGroups.Add(cs.Name, group);
                }
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the availables axes for this collection.
        /// </summary>
        public AxisCollection Axes { get { return axes; } }

        /// <summary>
        /// Returns a boolean value indicating whether or not the controller has been initialized.
        /// </summary>
        public bool IsInitialized { get { return baseController.IsInitialized; } }

        /// <summary>
        /// A pendent to go with this axis.
        /// </summary>
        public IPendent Pendent
        {
            get { return pendent; }
            set
            {
                pendent = value;
            }
        }

        /// <summary>
        /// Returns the name of the configuration.
        /// </summary>
        public string ConfigName { get { return baseController.ConfigName; } }
        #endregion

        #region Public Methods


        /// <summary>
        /// Set the current controller configuration.
        /// </summary>
        public void SetConfiguration(string name, short majorVersion, short minorVersion)
        {
            baseController.SetConfiguration(name, majorVersion, minorVersion);
        }

        /// <summary>
        /// Initializes the controller with the current settings.
        /// </summary>
        public void Initialize()
        {
            // The base controller starts first, then the optional pendent, then each group; groups
            // are initialized even when no pendent is set.
            baseController.Initialize();
            if (pendent != null)
                pendent.Initialize();

            foreach (var group in virtualAxisGroups)
                group.Value.Initialize();
        }

        /// <summary>
        /// Gets the motion controller.
        /// </summary>
        public IMotion GetMotion()
        {
            // Returns the base controller's motion, independent of the virtual groups.
            return baseController.GetMotion();
        }

        public IMotion GetMotion(string name)
        {
            // An unknown name yields null instead of throwing, unlike GetVirtualAxisGroup.
            return (virtualAxisGroups.ContainsKey(name)) ? virtualAxisGroups[name] : null;
        }

        /// <summary>
        /// Halt all motion immediately.
        /// </summary>
        public void Halt()
        {
            baseController.Halt();
        }
        #endregion

        #region Events

        /// <summary>
        /// A generalized Fault event handler.
        /// </summary>
        public event EventHandler<FaultEventArgs> Fault;

        /// <summary>
        /// A generalized FaultCleared event handler.
        /// </summary>
        public event EventHandler<FaultEventArgs> FaultCleared;

        /// <summary>
        /// A generalized InitializeConfirmation event that gets triggered when Initialize is called from the client.
        /// </summary>
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        /// <summary>
        /// An overridable method to trigger the InitializeConfirmation event.
        /// </summary>
        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            if (InitializeConfirmation != null)
                InitializeConfirmation(this, e);
        }

        #endregion

        #region IDisposable
        /// <summary>
        /// Default implementation of the dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard implementation of dispose with a parameter.
        /// </summary>
        /// <param name="disposeManaged">Specify if managed resources should be disposed as well.</param>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (disposeManaged)
            {
                // Only the base controller is disposed here; the pendent and the virtual groups
                // are not touched.
                baseController.Dispose();
            }
        }
        #endregion

        #region Internal Methods

        internal VirtualAxisGroup GetVirtualAxisGroup(string name)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown name, so callers
            // must pass a configured group name.
            return virtualAxisGroups[name];
        }

        #endregion

        #region Private Fields

        private readonly IController baseController;              // the primary axis controller
        private readonly Dictionary<string, VirtualAxisGroup> virtualAxisGroups = new Dictionary<string, VirtualAxisGroup>(); //      virtual axis groups

        /// <summary>
        /// Holds the base controller's axes as copied once in the constructor; axes added to the
        /// base controller later do not appear here.
        /// </summary>
        private readonly AxisCollection axes = new AxisCollection();

        private IPendent pendent;

        #endregion

        /// <summary>
        /// Handle the base controller fault event.
        /// </summary>
        private void baseController_Fault(object sender, FaultEventArgs args)
        {
            // The same args object goes on to this controller's subscribers, with this controller
            // as the sender.
            if (Fault != null)
                Fault(this, args);
        }

        /// <summary>
        /// Handle the base controller fault event.
        /// </summary>
        private void baseController_FaultCleared(object sender, FaultEventArgs args)
        {
            if (FaultCleared != null)
                FaultCleared(this, args);
        }
    }
}
