using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
	/// <summary>
	/// Defines the event arguments used for notifications of motor control word changes.
	/// </summary>
	public class Motor2ControlWordChangedEventArgs : EventArgs
	{
		private Motor2ControlWord controlWord;

		/// <summary>
		/// Creates a new Motor2ControlWordChangedEventArgs instance.
		/// </summary>
		/// <param name="controlWord">The new control word value.</param>
		public Motor2ControlWordChangedEventArgs(Int32 controlWord)
		{
			this.controlWord = new Motor2ControlWord(controlWord);
		}

		/// <summary>
		/// Creates a new Motor2ControlWordChangedEventArgs instance.
		/// </summary>
		/// <param name="controlWord">The new control word value.</param>
        public Motor2ControlWordChangedEventArgs(Motor2ControlWord controlWord)
		{
			this.controlWord = controlWord;
		}

		/// <summary>
		/// Gets the new control word.
		/// </summary>
		public Motor2ControlWord ControlWord
		{
			get { return controlWord; }
		}
	}
}
