#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// The diffuser disk can be driven in a sinusoidal pattern (sync mode), or a constant velocity.
	/// This defines the valid values for object dictionary registers that can control the
	/// current mode of the diffuser.
	/// </summary>
	public enum DiffuserDiskMode
	{
		/// <summary>Constant velocity mode</summary>
		Velocity = 0,

		/// <summary>Harmonic or sinusoidal sync mode</summary>
		Sync = 1
	}
}
