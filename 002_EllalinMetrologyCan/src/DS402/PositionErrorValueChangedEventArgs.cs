/*
 * Event data holding one position error value, fixed in the constructor and exposed only through a
 * read-only property.
 */
using System;

namespace Ellalin.Metrology.Can.DS402
{

	public class PositionErrorValueChangedEventArgs : EventArgs
	{
		private int posErrorVal;
		public PositionErrorValueChangedEventArgs(int positionErrorValue)
			: base()
		{
			posErrorVal = positionErrorValue;
		}

        public int PositionErrorValue
		{
			get
			{
				return posErrorVal;
			}
		}
		
	}

}
