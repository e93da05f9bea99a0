using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Contains configuration information for the scanning device.
	/// </summary>
	[SuppressMessage(@"Microsoft.Usage", @"CA2236:CallBaseClassMethodsOnISerializableTypes", Justification = @"Base class does not have serialization code.")]
	[SuppressMessage(@"Microsoft.Usage", @"CA2229:ImplementSerializationConstructors", Justification = @"Auto implemented properties.")]
	public class DigitalScanDeviceConfigurationSection
	{
		private float maxScanLength;
		private float maxScanVelocity;
		private RampDirection positiveSlopeRampDirection;
		private bool prevalidateRamps;

		/// <summary>
		/// Gets or sets the maximum length of the scan.
		/// </summary>
		/// <value>The maximum length of the scan.</value>
		[XmlElement(@"MaxScanLength")]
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
		[XmlElement(@"MaxScanVelocity")]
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
		/// Gets or sets the positive slope ramp direction.
		/// </summary>
		/// <value>The positive slope ramp direction.</value>
		[XmlElement(@"PositiveSlopeRampDirection")]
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

		/// <summary>
		/// Gets or sets the prevalidate ramps setting as a string value.
		/// </summary>
		/// <value>The prevalidate ramps as string.</value>
		[XmlElement(@"PreValidateRamps")]
		public string PreValidateRampsAsString
		{
			get
			{
				return $"{prevalidateRamps,5}";
			}
			set
			{
				prevalidateRamps = bool.Parse(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [prevalidate ramps].
		/// </summary>
		/// <value><c>true</c> if [prevalidate ramps]; otherwise, <c>false</c>.</value>
		[XmlIgnore]
		public bool PreValidateRamps
		{
			get
			{
				return prevalidateRamps;
			}
			set
			{
				prevalidateRamps = value;
			}
		}
	}
}
