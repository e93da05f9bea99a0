using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping         
{
    /// <summary>
    /// Provides services to instantiate RampDeviceConfiguration objects.
    /// </summary>
    public sealed class RampDeviceConfigurationFactory 
    {
        #region constructors

        private RampDeviceConfigurationFactory()
        {}

        #endregion

        /// <summary>
        /// Makes the ramp device configuration.
        /// </summary>
        /// <param name="configSection">The configuration section.</param>
        /// <returns></returns>
        public static RampDeviceConfiguration MakeRampDeviceConfiguration(RampDeviceConfigurationSection configSection)
        {
            return new RampDeviceConfiguration(configSection);
        }
    }
}
