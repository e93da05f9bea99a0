/*
 * Builds a light intensity monitor from a configuration section and applies its default settings.
 * MakeIntensityMonitor asks BuildIntensityController for a controller, then applies optional Gain,
 * Offset and Readings values from a DefaultSettings subsection. BuildIntensityController returns
 * null when the LightIntensityMonitorController subsection is missing. Otherwise its
 * ControllerType value, which defaults to "Custom", decides the path. A custom controller is made
 * from the type named by CustomType; any other value is made by name. Each build uses a new
 * factory from GetIntensityMonitorControllerFactory.
 */
using System;

using Ellalin.Metrology;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;


namespace Ellalin.Metrology.Hardware.IntensityMonitor
{
	/// <summary>
	/// Builds ILightIntensityMonitor instances.
	/// </summary>
	public sealed class LightIntensityMonitorBuilder
	{
        /// <summary>
        /// Constructor.
        /// </summary>
        private LightIntensityMonitorBuilder()
        {
        }

		/// <summary>
		/// Creates ILightIntensityMonitor instances.
		/// </summary>
		/// <param name="configSection">Configuration section that describes the light intensity monitor.</param>
		/// <param name="devices">Collection that contains known hardware devices.</param>
		/// <returns>Instance of ILightIntensityMonitor.</returns>
		public static ILightIntensityMonitor MakeIntensityMonitor(ConfigurationSection configSection, HardwareDeviceCollection devices)
		{
			ILightIntensityMonitor retval = BuildIntensityController(configSection, devices);

			// When no controller was built, the defaults are skipped and null is returned
			// unchanged.
			ConfigurationSection defaults = (retval != null) ? configSection.GetSection("\\DefaultSettings") : null;
			if (defaults != null)
			{

				string gain = defaults.GetValue("Gain");
				if (gain != null)
				{
					// Int32.Parse throws on text that is not a whole number or is outside the
					// Int32 range, so one bad default makes the whole build fail; a missing key
					// leaves the controller's own value in place.
					retval.Gain = Int32.Parse(gain);
				}

				string offset = defaults.GetValue("Offset");
				if (offset != null)
				{
					retval.Offset = Int32.Parse(offset);
				}

				string readings = defaults.GetValue("Readings");
				if (readings != null)
				{
					retval.ReadingCount = Int32.Parse(readings);
				}
			}

			return retval;
		}
		
		/// <summary>
		/// Builds device controllers.
		/// </summary>
		/// <param name="configSection">Configuration section that describes the device and the device controller.</param>
		/// <param name="devices">Collection of hardware devices.</param>
		/// <returns>Device controller.</returns>
		private static ILightIntensityMonitor BuildIntensityController(ConfigurationSection configSection, HardwareDeviceCollection devices)
		{
			ILightIntensityMonitor retval = null;

			LightIntensityMonitorControllerFactory controllerFactory = 
				LightIntensityMonitorBuilder.GetIntensityMonitorControllerFactory();

			ConfigurationSection controllerSection = configSection.GetSection(@"\LightIntensityMonitorController");

			if (controllerSection != null)
			{
				string controllerName = controllerSection.GetValue("ControllerType", "Custom");

				// The comparison ignores case, so "custom" or "CUSTOM" also takes the custom-type
				// path.
				if (String.Compare(controllerName, "Custom", true) == 0)
				{
					string customTypeAqsName = controllerSection.GetValue("CustomType");
					Type controllerType = LightIntensityMonitorControllerFactory.GetControllerType(customTypeAqsName, true);

					retval = controllerFactory.MakeController(controllerType,
															  controllerSection,
															  devices);
				}
				else
				{
					retval = controllerFactory.MakeController(controllerName,
															  controllerSection,
															  devices);
				}
			}
			
			return retval;
		}

		private static LightIntensityMonitorControllerFactory GetIntensityMonitorControllerFactory()
		{
			LightIntensityMonitorControllerFactory intensityMonitorFactory = new LightIntensityMonitorControllerFactory();
			// This is the only controller type registered, so by-name lookups resolve only against
			// it.
			intensityMonitorFactory.RegisterController(typeof(Ellalin.Metrology.Hardware.IntensityMonitor.LightIntensityMonitorController));
			
			return intensityMonitorFactory;
		}
	}
}
