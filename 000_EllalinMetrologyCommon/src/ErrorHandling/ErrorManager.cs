namespace Ellalin.Metrology.ErrorHandling
{
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Keeps the active errors of the process. The error dialog of the instrument software is
    /// replaced by a report of the active errors to the trace: nothing here can choose a recovery
    /// option, so errors stay active until the code that set them clears them.
    /// </summary>
    public static class ErrorManager
    {
        private static readonly List<Error> activeErrors = new List<Error>();

        /// <summary>
        /// Gets or sets whether the error dialog is shown automatically; when false, reporters
        /// start it themselves with RunErrorDialog.
        /// </summary>
        public static bool AutoShowDialog { get; set; }

        /// <summary>Gets or sets whether the error dialog is suppressed (callers then do not wait for a user choice).</summary>
        public static bool SurpressShowDialog { get; set; }

        /// <summary>Returns the errors that are set and not yet cleared, oldest first.</summary>
        public static Error[] GetActiveErrors()
        {
            lock (activeErrors)
            {
                return activeErrors.ToArray();
            }
        }

        /// <summary>Reports the active errors to the trace, in place of the error dialog.</summary>
        public static void RunErrorDialog()
        {
            foreach (Error error in GetActiveErrors())
            {
                Trace.TraceWarning("Active error: {0}; offered recovery: {1}.", error, error.RecoveryOptions);
            }
        }

        internal static void Add(Error error)
        {
            lock (activeErrors)
            {
                if (!activeErrors.Contains(error))
                {
                    activeErrors.Add(error);
                }
            }
        }

        internal static void Remove(Error error)
        {
            lock (activeErrors)
            {
                activeErrors.Remove(error);
            }
        }
    }
}
