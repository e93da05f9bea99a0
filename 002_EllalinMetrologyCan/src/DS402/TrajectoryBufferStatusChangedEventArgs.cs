/*
 * Carries a single TrajectoryBufferStatus to event handlers. The status is either passed in
 * directly or built from a raw uint register value by the TrajectoryBufferStatus constructor.
 */
namespace Ellalin.Metrology.Can.DS402
{
	using System;
	public class TrajectoryBufferStatusChangedEventArgs : EventArgs
	{
		private TrajectoryBufferStatus trajectoryBufferStatus;


		public TrajectoryBufferStatusChangedEventArgs(TrajectoryBufferStatus trajectoryBufferStatus)
		{
			this.trajectoryBufferStatus = trajectoryBufferStatus;
		}

        [CLSCompliant(false)]
        public TrajectoryBufferStatusChangedEventArgs(uint trajectoryBufferStatus)
        {
            this.trajectoryBufferStatus = new TrajectoryBufferStatus(trajectoryBufferStatus);
        }

		
		public TrajectoryBufferStatus TrajectoryBufferStatus
		{
			get { return trajectoryBufferStatus; }
		}    
	}
}
