/*
 * Carries the optics mode before and after an align/view change. Both values are set once in the
 * constructor and can only be read afterwards.
 */
using System;

namespace Ellalin.Metrology.Hardware
{
	/// <summary>
	/// Summary description for AlignViewChangedEventArgs.
	/// </summary>
	public class AlignViewChangedEventArgs : EventArgs
	{
		private AlignViewMode prevMode;
		private AlignViewMode curMode;

		public AlignViewChangedEventArgs(AlignViewMode previous, AlignViewMode current)
		{
			prevMode = previous;
			curMode = current;
		}

		public AlignViewMode PreviousMode
		{
			get { return prevMode; }
		}

		public AlignViewMode CurrentMode
		{
			get { return curMode; }
		}
	}
}
