/*
 * Carries one received CAN emergency message to event handlers. The constructor rejects null, so
 * Emergency is never null.
 */
using System;

namespace Ellalin.Metrology.Can.DS301
{
	public class CanEmcyReceivedEventArgs : EventArgs
	{
		private readonly CanEmergencyMsg canEmcy;

		public CanEmcyReceivedEventArgs(CanEmergencyMsg emcy)
		{
			if ( emcy == null )
			{
				throw new ArgumentNullException("emcy",
					"[RecvCanEmcyEventArgs.new].");
			}
			canEmcy = emcy;
		}

		public CanEmergencyMsg Emergency
		{
			get
			{
				return canEmcy;
			}
		}
	}
}
