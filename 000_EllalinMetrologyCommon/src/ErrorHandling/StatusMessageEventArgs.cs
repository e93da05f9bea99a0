namespace Ellalin.Metrology.ErrorHandling
{
    using System;

    /// <summary>
    /// Carries a status message.
    /// </summary>
    public class StatusMessageEventArgs : EventArgs
    {
        private readonly string message;

        public StatusMessageEventArgs(string message)
        {
            this.message = message;
        }

        /// <summary>Gets the status message.</summary>
        public string Message
        {
            get { return this.message; }
        }
    }
}
