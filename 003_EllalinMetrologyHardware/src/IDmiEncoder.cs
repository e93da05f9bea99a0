using System;

namespace Ellalin.Metrology.Hardware
{
	/// <summary>
	/// Provides access to the channels of a position encoder.
	/// </summary>
	[CLSCompliant(false)]
	public interface IDmiEncoder
	{
		/// <summary>
		/// Returns the current position of the specified channel.
		/// </summary>
		int GetPosition(int channelId);

		/// <summary>
		/// Returns the preset value of the specified channel.
		/// </summary>
		[CLSCompliant(false)]
		uint GetPreset(int channelId);

		/// <summary>
		/// Sets the preset value of the specified channel.
		/// </summary>
		[CLSCompliant(false)]
		void SetPreset(int channelId, uint preset);

		/// <summary>
		/// Resets the encoder.
		/// </summary>
		void Reset();

		/// <summary>
		/// Clears the homing required state.
		/// </summary>
		void ResetHomeRequired();

		/// <summary>
		/// True if the encoder has to be homed.
		/// </summary>
		bool IsHomingRequired { get; }

		/// <summary>
		/// Size of the position buffer.
		/// </summary>
		int BufferSize { get; }

		/// <summary>
		/// The position buffer.
		/// </summary>
		int[] Buffer { get; }
	}
}
