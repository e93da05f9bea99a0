namespace Ellalin.Metrology.Common
{
    using System.Configuration;

    /// <summary>
    /// Folders of the instrument software, taken from the application settings (appSettings).
    /// </summary>
    public static class KnownFolders
    {
        /// <summary>
        /// Gets the instrument configuration folder: the appSettings value
        /// "InstrumentConfigurationPath", or an empty string when it is not set.
        /// </summary>
        public static string InstrumentConfigurationPath
        {
            get { return ConfigurationManager.AppSettings["InstrumentConfigurationPath"] ?? string.Empty; }
        }
    }
}
