namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// These are the programming profile features supported by a DS 301 class device.
    /// </summary>
    public enum ProgrammingProfileFeature
    {
        /// <summary>
        /// Returns the date and time when the configuration was last downloaded to a CAN device.
        /// </summary>
        VerifyConfiguration
    }
}
