using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Contains configuration information for the PMI device.
	/// </summary>
	[SuppressMessage(@"Microsoft.Usage", @"CA2236:CallBaseClassMethodsOnISerializableTypes", Justification = @"Base class does not have serialization code.")]
	[SuppressMessage(@"Microsoft.Usage", @"CA2229:ImplementSerializationConstructors", Justification = @"Auto implemented properties.")]
	public class PmiDeviceConfigurationSection
	{
		private RampDirection positiveSlopeRampDirection;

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
