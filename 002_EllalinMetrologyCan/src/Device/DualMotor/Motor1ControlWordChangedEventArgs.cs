using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
	/// <summary>
	/// Defines the event arguments used for notifications of motor control word changes.
	/// </summary>
	public class Motor1ControlWordChangedEventArgs : EventArgs
	{
		private Motor1ControlWord controlWord;

		/// <summary>
		/// Creates a new Motor1ControlWordChangedEventArgs instance.
		/// </summary>
		/// <param name="controlWord">The new control word value.</param>
		public Motor1ControlWordChangedEventArgs(Int32 controlWord)
		{
			this.controlWord = new Motor1ControlWord(controlWord);
		}

		/// <summary>
		/// Creates a new Motor1ControlWordChangedEventArgs instance.
		/// </summary>
		/// <param name="controlWord">The new control word value.</param>
        public Motor1ControlWordChangedEventArgs(Motor1ControlWord controlWord)
		{
			this.controlWord = controlWord;
		}

		/// <summary>
		/// Gets the new control word.
		/// </summary>
		public Motor1ControlWord ControlWord
		{
			get { return controlWord; }
		}
	}
}
