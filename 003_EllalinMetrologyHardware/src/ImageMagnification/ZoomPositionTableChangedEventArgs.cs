/*
 * Carries the zoom position collection to handlers of a table-change event. The reference is fixed
 * at construction and exposed read-only.
 */
using System;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	/// <summary>
	/// Class for passing arguments with ZoomPositionTableChanged-Event
	/// </summary>
	public class ZoomPositionTableChangedEventArgs : EventArgs
	{
		private ZoomPositionCollection positions;

		public ZoomPositionTableChangedEventArgs(ZoomPositionCollection positions)
		{
			this.positions = positions;
		}

		public ZoomPositionCollection Positions
		{
			get { return positions; }
		}
	}
}
