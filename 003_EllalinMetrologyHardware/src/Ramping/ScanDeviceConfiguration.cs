namespace Ellalin.Metrology.Hardware.Ramping
{
    using Ellalin.Metrology.Hardware.Ramping.Configuration;

    /// <summary>
    /// This class contains the configuration that controls the behavior of the scan devices,
    /// copied once from a <see cref="ScanDeviceConfigurationSection"/>.
    /// </summary>
    public class ScanDeviceConfiguration
    {
        // This value is stored as microns.
        private float maxScanLength;
        private float maxScanVelocity;
        private RampDirection positiveSlopeRampDirection;
        private RampLengthSelectionType lengthSelectionType;

        public ScanDeviceConfiguration()
        {
        }

        public ScanDeviceConfiguration(ScanDeviceConfigurationSection section) : this()
        {
            maxScanLength = section.MaxScanLength;
            maxScanVelocity = section.MaxScanVelocity;
            positiveSlopeRampDirection = section.PositiveSlopeRampDirection;
            lengthSelectionType = section.RampLengthSelectionType;
        }

        public float MaxScanLength { get { return maxScanLength; } }
        public float MaxScanVelocity { get { return maxScanVelocity; } }
        public RampDirection PositiveSlopeRampDirection { get { return positiveSlopeRampDirection; } }
        public RampLengthSelectionType LengthSelectionType { get { return lengthSelectionType; } }
    }
}
