using System;
using Ellalin.Metrology.Can.EllalinCan.Interop;

namespace Ellalin.Metrology.Can {
	/// <summary>
	/// Implements a virtual output bit.
	/// </summary>
	public class MockOutputBit : IOutputBit, IInputBit {
		#region Private Data Members
		private bool currentValue = false;
		private EventHandler<BitChangedEventArgs> changed;
		#endregion
		#region IOutputBit Members

		/// <summary>
		/// Gets or sets the value of the bit.
		/// </summary>
		public bool Value {
			get {
				return currentValue;
			}
			set {
				if (currentValue != value) {
					currentValue = value;
					if (changed != null) {
						changed(this, new BitChangedEventArgs(value));
					}
				}
			}
		}
		#endregion

		#region IInputBit Members

		/// <summary>
		/// Event invoked whenever the bit's value changes.
		/// </summary>
		public event EventHandler<BitChangedEventArgs> Changed {
			add {
				changed += value;
			}
			remove {
				changed -= value;
			}
		}

		/// <summary>
		/// Gets the expected value of the bit.
		/// </summary>
		public bool ExpectedValue {
			get {
				return currentValue;
			}
			set {
				// Not supported in a virtual bit.
			}
		}

		#endregion
	}
}
