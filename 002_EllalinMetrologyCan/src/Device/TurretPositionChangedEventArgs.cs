using System;

namespace Ellalin.Metrology.Can.Device {
	/// <summary>
	/// Defines event argurments for a TurretPositionChanged event.
	/// </summary>
	public class TurretPositionChangedEventArgs : EventArgs {
		/// <summary>
		/// Stores the position of the turret when the event is generated.
		/// </summary>
		private int position;

		/// <summary>
		/// Creates a new instance of the position changed event.
		/// </summary>
		/// <param name="position">The turrets position when the event is generated.</param>
		public TurretPositionChangedEventArgs(int position) {
			this.position = position;
		}

		/// <summary>
		/// Gets the turrets position when the event was generated.
		/// </summary> 
		public int Position {
			get {
				return position;
			}
		}
	}
}
