/*
 * Event data carrying a light intensity monitor's gain, offset and reading count, fixed at
 * construction and exposed read-only.
 */
using System;

namespace Ellalin.Metrology.Hardware.IntensityMonitor
{
	public class LightIntensityMonitorParameterChangedEventArgs : EventArgs
	{
		private int gain;
		private int offset;
		private int readingCount;

		/// <summary>
		/// Private, so all three values must be supplied.
		/// </summary>
		private LightIntensityMonitorParameterChangedEventArgs()
		{
		}
		public LightIntensityMonitorParameterChangedEventArgs(int gain, int offset, int readingCount)
		{
			this.gain = gain;
			this.offset = offset;   
			this.readingCount = readingCount;
		}

		public int Gain
		{
			get { return gain; }
		}
		public int Offset
		{
			get { return offset; }
		}
		public int ReadingCount
		{
			get { return readingCount; }
		}
	}
}
