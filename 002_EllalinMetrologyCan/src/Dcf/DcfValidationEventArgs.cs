using System;

namespace Ellalin.Metrology.Can.Dcf
{
    /// <summary>
    /// EventArgs for events requiring user interaction based on Dcf validation.
    /// </summary>
    public class DcfValidationEventArgs : EventArgs
    {
        private DcfException exception;
        private DcfValidationSeverity severity;
        private bool ignore;

        public DcfValidationEventArgs(DcfException exception, DcfValidationSeverity severity)
        {
            this.exception = exception;
            this.severity = severity;
            // Any warnings should default to being ignored.
            if (severity == DcfValidationSeverity.Warning)
            {
                ignore = true;
            }
        }

        /// <summary>
        /// Exception describing the Dcf problem being reported.
        /// </summary>
        public DcfException Exception
        {
            get
            {
                return exception;
            }
        }

        /// <summary>
        /// The severity of the exception being reported.
        /// </summary>
        public DcfValidationSeverity Severity
        {
            get
            {
                return severity;
            }
        }

        /// <summary>
        /// Returns true if processing should ignore the error, false if it should not.
        /// </summary>
        public bool IgnoreEvent
        {
            get
            {
                return ignore;
            }
            set
            {
                ignore = value;
            }
        }
    }
}
