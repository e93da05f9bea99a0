using System;

namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Provides data related to a configure entry event.
    /// </summary>
    public class ConfigureEntryEventArgs : EventArgs
    {
        private Configuration.DictionaryObject entry;
        private bool cancel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigureEntryEventArgs"/> class.
        /// </summary>
        /// <param name="entry">Dictionary object entry.</param>
        public ConfigureEntryEventArgs(Configuration.DictionaryObject entry)
        {
            this.entry = entry;
        }

        /// <summary>
        /// Gets the dictionary object entry being configured by this event.
        /// </summary>
        public Configuration.DictionaryObject ConfigurationObject
        {
            get { return entry; }
        }

        /// <summary>
        /// If true, this operation will be canceled.
        /// </summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
