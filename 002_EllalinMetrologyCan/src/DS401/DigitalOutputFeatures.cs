#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS401
{
	[Flags]
	public enum DigitalOutputFeatures
	{
		None = 0,

		// obj. 6208, sub. 5: 0=pos. logic, 1=neg. logic,
		Polarity = 0x01,

		// obj. 6206, sub. 5: device outputs in operational state - 0: leave outputs unchanged, 1: enter state 'operational'
		ErrorModeOutput = 0x02,

		// obj. 6207, sub. 5
		ErrorModeValue = 0x04,

		// obj. 624A, sub. 5: filter constant
		FilterConstantOutput = 0x08,
	}
}
