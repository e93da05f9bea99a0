namespace Ellalin.Metrology.Motion
{
    using System;
    using System.Collections.Generic;
    using Ellalin.Metrology.Motion.Interfaces;

    /// <summary>
    /// A singleton class that holds items settings for determining if errors
    /// should be cleared on startup before the control is connected.
    /// </summary>
    public static class ExistingErrorStartupManager
    {
        /// <summary>
        /// Holds the auto clear state for software control
        /// </summary>
        private static bool autoClearErrors = false;

        /// <summary>
        /// Gets a value indicating what to do for errors when start up
        /// is is software control.
        /// </summary>
        public static bool SoftwareControlAutoClearErrors
        {
            get { return autoClearErrors; }
            set { autoClearErrors = value; }
        }

        /// <summary>
        /// Add a controller and option to the dictionary 
        /// </summary>
        /// <param name="controller">controller on which to add</param>
        /// <param name="option">option for controller</param>
        public static void AddController(IController controller, ExistingErrorStartupOption option)
        {
            if (options.ContainsKey(controller))
            {
                options[controller] = option;
                return;
            }
            options.Add(controller, option);
        }

        /// <summary>
        /// Returns the status of if errors should be cleared for the given
        /// controller if it is present in the system.
        /// </summary>
        /// <param name="controller">controller for which to find option</param>
        /// <returns>boolean indicating to clear on open</returns>
        public static bool AutoClearErrors(IController controller)
        {
            if (options.ContainsKey(controller))
            {
                switch (options[controller])
                {
                    case ExistingErrorStartupOption.Clear:
                        return true;
                    case ExistingErrorStartupOption.PromptUser:
                        return false;
                    case ExistingErrorStartupOption.SoftwareControl:
                        return SoftwareControlAutoClearErrors;
                }
            }
            throw new ArgumentException("Unknown controller or option set to None");
        }

        /// <summary>
        /// Removes a controller from the dictionary
        /// </summary>
        /// <param name="controller">controller to remove</param>
        public static void RemoveController(IController controller)
        {
            if(options.ContainsKey(controller))
            {
                options.Remove(controller);
            }
        }
        private static Dictionary<IController, ExistingErrorStartupOption> options = new Dictionary<IController, ExistingErrorStartupOption>();
    }
}
