#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.DS401
{
	/// <summary>
	/// Enumerates the integer types that can be used when reading an analog value.
	/// </summary>
	public enum AnalogIOAccessType
	{
		
		/// <summary>8-bit signed integer</summary>
		Integer8 = 0,
		
		/// <summary>16-bit signed integer</summary>
		Integer16 = 1,

		/// <summary>32-bit signed integer</summary>
		Integer32 = 2,
		
		/// <summary>Floating point value</summary>
		Float = 3
	}
}
