#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// The Triple PZT Driver contains a register to control how the power is applied to the PZT,
	/// and it also contains status information about the sine/cosine. This enumeration maps
	/// all known mask values for the driver status register.
	/// </summary>
	[Flags]
	public enum TriplePztDriverStatus
	{
		/// <summary>May be used to signal erroneous sate</summary>
		None = 0x00,

		/// <summary>If set, the large aperture measurement channel is enabled.</summary>
		LargeApertureEnable = 0x01,

		/// <summary>If set sine phase is leading</summary>
		SinPsi = 0x02,

		/// <summary>Enables High Voltage Power</summary>
		HighVoltageEnable = 0x80
	}
}
