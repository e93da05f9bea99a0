using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
	/// <summary>
	/// <see cref="EventArgs"/> class for reporting changed <see cref="KeypressMode"/>.
	/// </summary>
	public class KeypressModeChangedEventArgs : EventArgs
	{
		private KeypressMode keypressMode;

		/// <summary>
		/// Constructor that casts an <see cref="Int32"/> word to a local <see cref="KeypressMode"/>.
		/// </summary>
		/// <param name="keypressWord">Integer keypress.</param>
		public KeypressModeChangedEventArgs( int keypressWord )
		{
			keypressMode = new KeypressMode( keypressWord );
		}

		/// <summary>
		/// Constructor that sets a local <see cref="KeypressMode"/>.
		/// </summary>
		/// <param name="keypressMode">Keypress.</param>
		public KeypressModeChangedEventArgs( KeypressMode keypressMode )
		{
			this.keypressMode = keypressMode;
		}

		/// <summary>
		/// Gets the new <see cref="KeypressMode"/>.
		/// </summary>
		public KeypressMode KeypressWord
		{
			get { return keypressMode; }
		}
	}
}
