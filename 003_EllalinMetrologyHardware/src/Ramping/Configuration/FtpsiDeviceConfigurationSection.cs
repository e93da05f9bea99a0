using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Contains configuration information for the FTPSI device.
	/// </summary>
	[SuppressMessage(@"Microsoft.Usage", @"CA2236:CallBaseClassMethodsOnISerializableTypes", Justification = @"Base class does not have serialization code.")]
	[SuppressMessage(@"Microsoft.Usage", @"CA2229:ImplementSerializationConstructors", Justification = @"Auto implemented properties.")]
	public class FtpsiDeviceConfigurationSection
	{
	}
}
