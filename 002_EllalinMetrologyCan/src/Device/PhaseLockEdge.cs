namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// This enumeration specifies which edge of the phase lock 
	/// sync signal is used by each LED control module to specific exactly
	/// when the captures happens.
	/// </summary>
	public enum PhaseLockEdge
	{
		/// <summary>VSYNC Falling Edge</summary>
		Falling = 0x00,

		/// <summary>VSYNC Rising Edge</summary>
		Rising = 0x01
	}
}
