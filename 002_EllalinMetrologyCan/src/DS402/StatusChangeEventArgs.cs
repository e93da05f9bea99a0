using System;

namespace Ellalin.Metrology.Can.DS402
{
	/// <summary>
	/// <see cref="EventArgs"/> class for reporting changed <see cref="Statusword"/>.
	/// </summary>
	public class StatusChangeEventArgs : EventArgs
	{
		private ushort statusWord;

		/// <summary>
		/// Constructor that sets a local <see cref="Statusword"/>.
		/// </summary>
		/// <param name="statusWord">Statusword.</param>
		[CLSCompliant( false )]
		public StatusChangeEventArgs(ushort statusWord)
		{
			this.statusWord = statusWord;
		}

		/// <summary>
		/// Statusword.
		/// </summary>
		[CLSCompliant( false )]
		public ushort Statusword
		{
			get
			{
				return statusWord;
			}
		}
	}
}
