using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Focus
{
	/// <summary>
	/// Focus
	/// </summary>
	public interface IFocus : Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice
	{		
		/// <summary>
		/// LockFocus
		/// </summary>
		void LockFocus();		

		/// <summary>
		/// UnlockFocus
		/// </summary>
		void UnlockFocus();		

		/// <summary>
		/// IsFocusLocked
		/// </summary>		
        bool IsFocusLocked { get;  }		
	}
}
