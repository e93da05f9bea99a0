/*
 * Bits of the error register, one per error class; 0x40 is not assigned, so AllErrors combines the
 * rest to 0xBF.
 */
#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS301
{
	/// <summary>
	/// Error Register Codes
	/// </summary>
	[Flags]
	public enum EmcyErrorRegister
	{
		Generic = 0x1,
		Current = 0x2,
		Voltage = 0x4,
		Temperature = 0x8,
		CommunicationError = 0x10,
		DeviceProfile = 0x20,
		Manufacturer = 0x80,
		AllErrors = Generic | Current | Voltage | Temperature | CommunicationError | DeviceProfile | Manufacturer,
	}
}
