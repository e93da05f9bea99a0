#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS402
{
	/// <summary>
	/// Specifies the values for each bit in the DMI Homing Mode Status Word.
	/// </summary>
	[Flags]
	public enum HomingModeStatus
	{
		// Target Reached
		TargetReached = (1 << 10),

		// Demand Statuses detected from DMI
		HomingAttained = (1 << 12),
		HomingError = (1 << 13),
	}
}
