namespace Ellalin.Metrology.Can.Device.DualMotor
{
	/// <summary>
	/// Motor 2 Home Statys Enumerations - 
	/// </summary>
	public enum MotorHomeStatus
	{
		/// <summary>Default state.</summary>
		NotHomed		= 0x00,
		
		/// <summary>Home is in process.</summary>
		HomeInProcess	= 0x01,
		
		/// <summary>Home failed.</summary>
		HomeError		= 0x02,
		
		/// <summary>Home completed.</summary>
		HomeCompleted	= 0x03
	}
}
