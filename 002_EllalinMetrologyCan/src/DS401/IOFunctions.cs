/*
 * Flags for I/O kinds; DigitalInput | AnalogInput gives 5.
 */
#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS401
{
	[Flags]
	public enum IOFunctions
	{
		None = 0,
		DigitalInput = 1,
		DigitalOutput = 2,
		AnalogInput = 4,
		AnalogOutput = 8
	}
}
