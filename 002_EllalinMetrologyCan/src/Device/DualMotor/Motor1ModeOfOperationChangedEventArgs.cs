using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
	/// <summary>
	/// An EventArgs class for eventing mode of operation changes.
	/// </summary>
	public class Motor1ModeOfOperationChangedEventArgs : EventArgs
	{
		private Motor1ModesOfOperation modeOfOperation;

		/// <summary>
		/// Creates a new <see cref="Ellalin.Metrology.Can.Device.DualMotor.Motor1ModeOfOperationChangedEventArgs" /> instance.
		/// </summary>
		/// <param name="modeOfOperation">The drive's new mode of operation.</param>
		public Motor1ModeOfOperationChangedEventArgs(Motor1ModesOfOperation modeOfOperation)
		{
			this.modeOfOperation = modeOfOperation;
		}

		/// <summary>
		/// Gets the new mode of operation.
		/// </summary>
		public Motor1ModesOfOperation Mode
		{
			get { return modeOfOperation; }
		}
	}
}
