/*
 * Event data holding the new second-motor mode of operation; Mode returns the constructor's value,
 * with no setter.
 */
using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
	public class Motor2ModeOfOperationChangedEventArgs : System.EventArgs
	{
		private Motor2ModesOfOperation modeOfOperation;

		public Motor2ModeOfOperationChangedEventArgs(Motor2ModesOfOperation modeOfOperation)
		{
			this.modeOfOperation = modeOfOperation;
		}

		public Motor2ModesOfOperation Mode
		{
			get { return modeOfOperation; }
		}
	}
}
