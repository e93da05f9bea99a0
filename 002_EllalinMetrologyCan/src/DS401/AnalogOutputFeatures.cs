#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS401
{
	/// <summary>
	/// Optional features that may be supported by the analog outputs.
	/// </summary>
	[Flags]
	public enum AnalogOutputFeatures
	{
		None = 0,
		OffsetFloat = 0x001,
		ScalingFloat = 0x002,
		ErrorMode = 0x004,
		ErrorValueInteger = 0x010,
		ErrorValueFloat = 0x020,
		OffsetInteger = 0x040,
		ScalingInteger = 0x080,
		SIUnit = 0x100,
	}
}
