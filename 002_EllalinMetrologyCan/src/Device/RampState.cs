#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// This enumeration contains a standard set of ramp states used to command the
	/// device and monitor its progress.
	/// </summary>
	public enum RampState
	{
		/// <summary>Idle</summary>
		Idle = 0x00,

		/// <summary>Launching the motor.</summary>
		Start = 0x01,

		/// <summary>Synchronized to the PSI virtual zero index</summary>
		Sync = 0x02,

		/// <summary>Active</summary>
		Active = 0x03,

		/// <summary>Unsafe operation detected. Ramp will be/is aborted.</summary>
		Abort = 0x04,

		/// <summary>Returning the ramp to an idle state.</summary>
		Return = 0x05,

		/// <summary>Ramp state is unknow.</summary>
		Unknown = 0xFFFF
	}
}
