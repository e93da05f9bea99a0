using System;

namespace Ellalin.Metrology.Can.Device {

	/// <summary>
	/// Defines event arguments for a StatusRegisterChanged event.
	/// </summary>
	public class CanCoderStatusRegisterChangedEventArgs : EventArgs {
		/// <summary>
		/// Holds the Status Register.
		/// </summary>
		private CanCoderStatusRegister statusWord;

		/// <summary>
		/// Creates a new instance of the CanCoderStatusRegisterChangedEventArgs.
		/// </summary>
		/// <param name="statusWord">Value of the Status Register.</param>
		[CLSCompliant(false)]
		public CanCoderStatusRegisterChangedEventArgs(uint statusWord) {
			this.statusWord = new CanCoderStatusRegister( statusWord );
		}

		/// <summary>
		/// Creates a new instance of the CanCoderStatusRegisterChangedEventArgs.
		/// </summary>
		/// <param name="statusWord">Value of the Status Register.</param>
		public CanCoderStatusRegisterChangedEventArgs(CanCoderStatusRegister statusWord) {
			this.statusWord = statusWord;
		}

		/// <summary>
		/// Gets the Status Register.
		/// </summary>
		public CanCoderStatusRegister StatusWord {
			get {
				return statusWord;
			}
		}
	}
}
