using System;

namespace Ellalin.Metrology.Can.DS301
{
	/// <summary>
	/// <see cref="EventArgs"/> class for reporting changed <see cref="EmcyErrorRegister"/>.
	/// </summary>
	public class ErrorRegisterChangedEventArgs : EventArgs
	{
		private EmcyErrorRegister errorRegister;

		/// <summary>
		/// Constructor that sets a local <see cref="EmcyErrorRegister"/>.
		/// </summary>
		/// <param name="errorRegister">ErrorRegister.</param>
		public ErrorRegisterChangedEventArgs( EmcyErrorRegister errorRegister )
		{
			this.errorRegister = errorRegister;
		}

		/// <summary>
		/// CAN Error Register.
		/// </summary>
		public EmcyErrorRegister ErrorRegister
		{
			get
			{
				return errorRegister;
			}
		}
	}
}
