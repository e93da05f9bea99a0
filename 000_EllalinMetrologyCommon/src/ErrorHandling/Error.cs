namespace Ellalin.Metrology.ErrorHandling
{
    using System;
    using System.Globalization;
    using System.Threading;

    /// <summary>
    /// An error reported by a device. Set makes it active (listed by ErrorManager.GetActiveErrors)
    /// until Clear is called with the recovery option that was taken; WaitForClear blocks until then
    /// and returns that option.
    /// </summary>
    public class Error
    {
        private readonly ErrorCode code;
        private readonly ErrorCode displayCode;
        private readonly RecoveryOption recoveryOptions;
        private readonly ManualResetEvent clearedEvent = new ManualResetEvent(true);
        private readonly object syncRoot = new object();
        private RecoveryOption clearedWith = RecoveryOption.None;
        private string message = string.Empty;

        /// <summary>Initializes an error that offers no recovery option.</summary>
        public Error(Severity severity, ErrorCode code)
            : this(severity, code, code, RecoveryOption.None)
        {
        }

        /// <summary>Initializes an error that offers the given recovery options.</summary>
        public Error(Severity severity, ErrorCode code, RecoveryOption recoveryOptions)
            : this(severity, code, code, recoveryOptions)
        {
        }

        /// <summary>
        /// Initializes an error tracked under code and shown (named) as displayCode.
        /// </summary>
        public Error(Severity severity, ErrorCode code, ErrorCode displayCode, RecoveryOption recoveryOptions)
        {
            this.Severity = severity;
            this.code = code;
            this.displayCode = displayCode;
            this.recoveryOptions = recoveryOptions;
        }

        /// <summary>Gets the code the error is tracked under.</summary>
        public ErrorCode Code
        {
            get { return this.code; }
        }

        /// <summary>Gets the name of the error: the name of its display code.</summary>
        public string Name
        {
            get { return this.displayCode.ToString(); }
        }

        /// <summary>Gets the message set with FormatMessage.</summary>
        public string Message
        {
            get { return this.message; }
        }

        /// <summary>Gets or sets the severity.</summary>
        public Severity Severity { get; set; }

        /// <summary>Gets the recovery options the error offers.</summary>
        public RecoveryOption RecoveryOptions
        {
            get { return this.recoveryOptions; }
        }

        /// <summary>Gets or sets the object (device) that reported the error.</summary>
        public object Source { get; set; }

        /// <summary>Gets or sets the text of the retry choice.</summary>
        public string RetryText { get; set; }

        /// <summary>Gets or sets the text of the continue choice.</summary>
        public string ContinueText { get; set; }

        /// <summary>Gets or sets the text of the stop choice.</summary>
        public string StopText { get; set; }

        /// <summary>Gets or sets the handler that tries a recovery option before the error is cleared.</summary>
        public TryErrorRecoveryHandler TryRecoveryHandler { get; set; }

        /// <summary>Sets the message from a format string and its arguments (invariant culture).</summary>
        public void FormatMessage(string format, params object[] args)
        {
            this.message = string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>Makes the error active.</summary>
        public void Set()
        {
            lock (this.syncRoot)
            {
                this.clearedWith = RecoveryOption.None;
                this.clearedEvent.Reset();
            }

            ErrorManager.Add(this);
        }

        /// <summary>Makes a cleared error active again, as Set does.</summary>
        public void Reset()
        {
            this.Set();
        }

        /// <summary>Clears the error without a recovery option.</summary>
        public void Clear()
        {
            this.Clear(RecoveryOption.None);
        }

        /// <summary>
        /// Clears the error with the recovery option that was taken and releases WaitForClear.
        /// </summary>
        public void Clear(RecoveryOption recoveryOption)
        {
            ErrorManager.Remove(this);
            lock (this.syncRoot)
            {
                this.clearedWith = recoveryOption;
                this.clearedEvent.Set();
            }
        }

        /// <summary>
        /// Blocks until the error is cleared (returns at once if it is not active) and returns the
        /// recovery option it was cleared with.
        /// </summary>
        public RecoveryOption WaitForClear()
        {
            this.clearedEvent.WaitOne();
            lock (this.syncRoot)
            {
                return this.clearedWith;
            }
        }

        /// <summary>Returns the name and message of the error.</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}): {2}", this.Name, this.Severity, this.message);
        }
    }
}
