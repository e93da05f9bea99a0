/*
 * Passes one CalibrationPoint to event handlers. The reference is stored as given, which may be
 * null, and cannot be replaced later.
 */
using System;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	/// <summary>
	/// Summary description for CalibrationPointEventArgs.
	/// </summary>
	public class CalibrationPointEventArgs : EventArgs
	{
		private CalibrationPoint calibration;
        
		public CalibrationPointEventArgs(CalibrationPoint calibration)
		{
            this.calibration = calibration;
		}

		public CalibrationPoint Calibration
		{
			get { return calibration; }
		}
	}
}
