using System;

namespace Ellalin.Metrology.Can.Device {
	/// <summary>
	/// Defines event arguments for the ModeChanged event of a
	/// IIaRingSpotCoderDevice interface.
	/// </summary>
	public class RingSpotModeChangedEventArgs : EventArgs {
		#region Private Data Members
		private RingSpotMode mode;
		#endregion
		#region Public Methods
		/// <summary>
		/// Creates an instance of the RingSpotModeChangedEventArgs class.
		/// </summary>
		/// <param name="mode">Specifies the mode.</param>
		public RingSpotModeChangedEventArgs(RingSpotMode mode) {
			this.mode = mode;
		}
		#endregion
		#region Public Properties

		/// <summary>
		/// Gets the mode the ring spot projects.
		/// </summary>
		public RingSpotMode Mode {
			get {
				return mode;
			}
		}
		#endregion
	}
}
