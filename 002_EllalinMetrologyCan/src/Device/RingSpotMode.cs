#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// The Ring/Spot modulator has two modes. One is a spot that produces a spherical
	/// wavefront, the other is a ring that produces a large collimated spot. The ring
	/// allows for very flat surface measurements, the spot allows for more difficult
	/// surfaces to be measured.
	/// </summary>
	public enum RingSpotMode
	{
		/// <summary>Used as a default value</summary>
		None = 0x00,

		/// <summary>apply torque to push hard stop and drive solenoid to maintain contact to create collimated output.</summary>
		Ring = 0x01,

		/// <summary>Apply power and allow hard stop to put optic back into spherical wave output</summary>
		Spot = 0x02,
	}
}
