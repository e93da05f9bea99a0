/*
 * Optional analog input features as single-bit flags that can be ORed together, with None meaning
 * no optional feature. The bits form groups: trigger and interrupt control, integer limit and
 * delta interrupts, their float counterparts, float offset, scaling and SI unit, and then integer
 * offset and scaling, topping out at 0x020000.
 */
#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS401
{
	/// <summary>
	/// Optional features that may be supported by the analog inputs.
	/// </summary>
	[Flags]
	public enum AnalogInputFeatures
	{
		None = 0,
		InteruptTriggerSelection = 0x000001,
		
		InterruptSource = 0x000002,
		GlobalInterrupt = 0x000004,

		InterruptUpperLimitInteger = 0x000008,
		InterruptLowerLimitInteger = 0x000010,
		InterruptDeltaInteger = 0x000020,
		InterruptNegativeDeltaInteger = 0x000040,
		InterruptPositiveDeltaInteger = 0x000080,

		InterruptUpperLimitFloat = 0x000100,
		InterruptLowerLimitFloat = 0x000200,
		InterruptDeltaFloat = 0x000400,
		InterruptNegativeDeltaFloat = 0x000800,
		InterruptPositiveDeltaFloat = 0x001000,

		OffsetFloat = 0x002000,
		ScalingFloat = 0x004000,
		SIUnit = 0x008000,

		OffsetInteger = 0x010000,
		ScalingInteger = 0x020000,
	}
}
