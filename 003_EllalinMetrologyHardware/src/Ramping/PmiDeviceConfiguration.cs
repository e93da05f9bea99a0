using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public class PmiDeviceConfiguration
    {
        private RampDirection positiveSlopeRampDirection;

        /// <summary>
        /// Creates a new instance of <see cref="PmiDeviceConfiguration"/> class.
        /// </summary>
        public PmiDeviceConfiguration()
        {
            this.positiveSlopeRampDirection = RampDirection.Downward;
        }

        /// <summary>
        /// Creates a new instance of <see cref="PmiDeviceConfiguration"/> class.
        /// </summary>
        public PmiDeviceConfiguration(PmiDeviceConfigurationSection section)
            : this()
        {
            this.positiveSlopeRampDirection = section.PositiveSlopeRampDirection;
        }

        public RampDirection PositiveSlopeRampDirection
        {
            get { return this.positiveSlopeRampDirection; }
        }
    }
}
