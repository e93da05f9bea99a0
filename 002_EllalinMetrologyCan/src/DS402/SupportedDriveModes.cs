#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS402
{
	[Flags]
	[CLSCompliant(false)]
	public enum SupportedDriveModes : uint
	{
		/// <summary>
		/// No support for any mode.
		/// </summary>
		None = 0,

		/// <summary>
		/// Profile position mode.
		/// </summary>
		ProfilePosition = (1 << 0),

		/// <summary>
		/// Velocity profile mode.
		/// </summary>
		Velocity = (1 << 1),

		/// <summary>
		/// Profile velocity mode.
		/// </summary>
		ProfileVelocity = (1 << 2),

		/// <summary>
		/// Torque profile mode.
		/// </summary>
		Torque = (1 << 3),

		/// <summary>
		/// Homing mode.
		/// </summary>
		Homing = (1 << 5),

		/// <summary>Interpolated position Mode</summary>
		InterpolayedPosition = (1 << 6),

		All = (ProfilePosition | Velocity | ProfileVelocity | Torque | Homing | InterpolayedPosition),
	}
}
