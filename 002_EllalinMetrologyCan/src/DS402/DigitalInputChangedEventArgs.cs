using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Event arguments used for digital input (general purpose input port) change events.
    /// </summary>
    public class DigitalInputChangedEventArgs : EventArgs
    {
        readonly uint digitalInput;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalInputChangedEventArgs"/> class.
        /// </summary>
        /// <param name="digitalInput">Digital input value that caused this event.</param>
        [CLSCompliant(false)]
        public DigitalInputChangedEventArgs(uint digitalInput) : base()
        {
            this.digitalInput = digitalInput;
        }

        /// <summary>
        /// Gets the digital input value that caused this change event.
        /// </summary>
        [CLSCompliant(false)]
        public uint DigitalInput
        {
            get { return this.digitalInput; }
        }
    }
}
