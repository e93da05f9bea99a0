using System;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Provides event data for a device scan
    /// </summary>
    public class ScanEntryEventArgs : EventArgs
    {
        readonly DictionaryObject entry;
        bool cancel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanEntryEventArgs"/> class.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public ScanEntryEventArgs(DictionaryObject entry)
        {
            this.entry = entry;
        }

        /// <summary>
        /// Gets the device configuration.
        /// </summary>
        /// <value>The configuration.</value>
        /// <remarks>Gets the <see cref="DictionaryObject"/> for the scanned device, if any.</remarks>
        public DictionaryObject ConfigurationObject
        {
            get { return entry; }
        }

        /// <summary>
        /// Cancels the device scan.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
}
