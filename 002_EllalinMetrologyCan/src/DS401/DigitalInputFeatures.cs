#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS401
{
	/// <summary>
	/// For each digital input all the Object Entries in the communication area 0x1020-0x1024
	/// are derived for all application Object nodes of the digital inputs.
	/// </summary>
	[Flags]
	public enum DigitalInputFeatures : int
	{
		None = 0,
		PolarityInput = 0x01,
		FilterConstant = 0x02,
		GlobalInterrupt = 0x04,
		InterruptMaskAnyChange = 0x08,
		InterruptMaskLowToHigh = 0x10,
		InterruptMaskHighToLow = 0x20,
	}
}
