using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Contains configuration information for the scanning device.
	/// </summary>
	[SuppressMessage(@"Microsoft.Usage", @"CA2236:CallBaseClassMethodsOnISerializableTypes", Justification = @"Base class does not have serialization code.")]
	[SuppressMessage(@"Microsoft.Usage", @"CA2229:ImplementSerializationConstructors", Justification = @"Auto implemented properties.")]
	public class ScanDeviceConfigurationSection
	{
		private RampLengthSelectionType lengthSelectionType;
		private float maxScanLength;
		private float maxScanVelocity;
		private RampDirection positiveSlopeRampDirection;

		/// <summary>
		/// Gets or sets the maximum length of the scan.
		/// </summary>
		/// <value>The maximum length of the scan.</value>
		public float MaxScanLength
		{
			get
			{
				return maxScanLength;
			}
			set
			{
				maxScanLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum scan velocity.
		/// </summary>
		/// <value>The maximum scan velocity.</value>
		public float MaxScanVelocity
		{
			get
			{
				return maxScanVelocity;
			}
			set
			{
				maxScanVelocity = value;
			}
		}

		/// <summary>
		/// Gets or sets the ramp length slection techique.
		/// </summary>
		/// <value>The ramp length selection type.</value>
		public RampLengthSelectionType RampLengthSelectionType
		{
			get
			{
				return lengthSelectionType;
			}
			set
			{
				lengthSelectionType = value;
			}
		}
		/// <summary>
		/// Gets or sets the positive slope ramp direction.
		/// </summary>
		/// <value>The positive slope ramp direction.</value>
		public RampDirection PositiveSlopeRampDirection
		{
			get
			{
				return positiveSlopeRampDirection;
			}
			set
			{
				positiveSlopeRampDirection = value;
			}
		}

	}
}
