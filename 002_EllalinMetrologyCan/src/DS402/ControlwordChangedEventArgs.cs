using System;

namespace Ellalin.Metrology.Can.DS402
{
	/// <summary>
	/// <see cref="EventArgs"/> class for reporting changed <see cref="Controlword"/>.
	/// </summary>
	public class ControlwordChangedEventArgs : EventArgs
	{
		private ushort controlWord;

		/// <summary>
		/// Constructor that sets a local <see cref="Controlword"/>.
		/// </summary>
		/// <param name="controlWord">Controlword.</param>
		[CLSCompliant( false )]
		public ControlwordChangedEventArgs(ushort controlWord)
		{
			this.controlWord = controlWord;
		}

		/// <summary>
		/// Controlword.
		/// </summary>
		[CLSCompliant( false )]
		public ushort Controlword
		{
			get
			{
				return controlWord;
			}
			set
			{
				controlWord = value;
			}
		}
	}
}
