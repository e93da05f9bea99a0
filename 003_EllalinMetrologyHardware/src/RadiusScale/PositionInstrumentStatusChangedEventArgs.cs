/*
 * Event data giving a position instrument's status before and after a change; both values are set
 * once in the constructor and exposed read-only.
 */
using System;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
	public class PositionInstrumentStatusChangedEventArgs : EventArgs
	{
		private PositionInstrumentStatus oldStatus;
		private PositionInstrumentStatus newStatus;

		/// <summary>
		/// Initializes the event arguments with the old and the new status.
		/// </summary>
		public PositionInstrumentStatusChangedEventArgs(PositionInstrumentStatus oldStatus, PositionInstrumentStatus newStatus)
		{
			this.oldStatus = oldStatus;
			this.newStatus = newStatus;
		}
		/// <summary>
		/// Status before the change.
		/// </summary>
		public PositionInstrumentStatus OldStatus
		{
			get { return oldStatus;	}
		}
		/// <summary>
		/// The status after the change.
		/// </summary>
		public PositionInstrumentStatus NewStatus
		{
			get { return newStatus; }
		}
	}
}
