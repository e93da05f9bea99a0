#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.DS401
{
	/// <summary>
	/// Enumerates the digital device IO types. This determines
	/// the width of the data block that is used to read or write to the connected
	/// devices IO.
	/// </summary>
	public enum DigitalIOAccessType
	{
		/// <summary>8-bit unsigned integer</summary>
		Unsigned8 = 0,

		/// <summary>16-bit unsigned integer</summary>
		Unsigned16 = 1,

		/// <summary>32-bit unsigned integer</summary>
		Unsigned32 = 2
	}
}
