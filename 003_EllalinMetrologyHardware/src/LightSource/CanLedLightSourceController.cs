/*
 * A light source controller that keeps no state. Both constructors ignore their arguments,
 * HardwareDevice returns null and IsEnabled always reports false.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.LightSource
{
	/// <summary>
	/// Controller for CAN based LED light controller
	/// </summary>
	[Common.Factory.ActivationFactoryAttribute("CanLed", false)]
	public class CanLedLightSourceController : HardwareDevice, ILightSourceController
	{
		public CanLedLightSourceController()
		{/* do nothing */}
		public CanLedLightSourceController(Common.Settings.ConfigurationSection configSection, HardwareDeviceCollection devices)
		{/* do nothing */}

		
		

		#region ILightSourceController Members

		public Instrument.Interfaces.Component.IHardwareDevice HardwareDevice
		{
			get { return null; }
		}

		public bool IsEnabled
		{
			get
			{
				return false;
			}
			// Assigned values are discarded.
			set
			{
			}
		}

		#endregion
	}
}
