#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.DS402
{
	/// <summary>
	/// DMI Error status codes. Takes the defaults from the manufacturer and adds some missing codes found driving the
	/// physical device. Since DMI is not fully compliant the errors may not be as specified. The Renishaw front panel is
	/// expecting a single byte error code.
	/// </summary>
	public enum DmiRenishawStatus
	{
		/// <summary>
		/// No error/bit pattern shows no error in status word field.
		/// </summary>
		NoError = 0x00,

		/// <summary>
		/// Error detected internally. Uses set and forget of corresponding Status word bit. Uses Object 6010 to clear.
		/// </summary>
		Fault = (1 << 5),

		/// <summary>
		/// A quad B signal lost.
		/// </summary>
		AQuadBLost = (1 << 7),
	}
}
