namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// This enumeration defines the values the Led Mode of Operation register on the MTxBx/MTxCx device.
	/// PWM is pulse width modulation. Constant current is for turning the led on at the specified current with no
	/// pulsing. 
	/// </summary>
	public enum LedModeOfOperation
	{
		/// <summary>Invalid</summary>
		Invalid = 0,

		/// <summary>Constant Current (the LEDs are constant current off or on)</summary>
		ConstantCurrent,

		/// <summary>Pulse Width Modulation (the LEDs are pulse width modulated)</summary>
		Pwm
	}
}
