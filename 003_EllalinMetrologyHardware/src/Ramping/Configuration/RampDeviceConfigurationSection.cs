using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Contains ramp configuration information.
	/// </summary>
	public class RampDeviceConfigurationSection
	{
		private ScanDeviceConfigurationSection scanDeviceConfiguration;
		private PmiDeviceConfigurationSection pmiDeviceConfiguration;
		private FtpsiDeviceConfigurationSection ftpsiDeviceConfiguration;
		private DigitalScanDeviceConfigurationSection digitalScanDeviceConfiguration;

		/// <summary>
		/// Gets or sets the digital scan configuration.
		/// </summary>
		/// <value>The digital scan configuration.</value>
		[XmlElement("DigitalScanning")]
		public DigitalScanDeviceConfigurationSection DigitalScanConfiguration
		{
			get
			{
				return digitalScanDeviceConfiguration;
			}
			set
			{
				digitalScanDeviceConfiguration = value;
			}
		}

		/// <summary>
		/// Gets or sets the scan configuration.
		/// </summary>
		/// <value>The scan configuration.</value>
		[XmlElement("Scanning")]
		public ScanDeviceConfigurationSection ScanConfiguration
		{
			get
			{
				return scanDeviceConfiguration;
			}
			set
			{
				scanDeviceConfiguration = value;
			}
		}

		/// <summary>
		/// Gets or sets the PMI configuration.
		/// </summary>
		/// <value>The PMI configuration.</value>
		[XmlElement("Pmi")]
		public PmiDeviceConfigurationSection PmiConfiguration
		{
			get
			{
				return pmiDeviceConfiguration;
			}
			set
			{
				pmiDeviceConfiguration = value;
			}
		}

		/// <summary>
		/// Gets or sets the FTPSI configuration.
		/// </summary>
		/// <value>The FTPSI configuration.</value>
		[XmlElement("Ftpsi")]
		public FtpsiDeviceConfigurationSection FtpsiConfiguration
		{
			get
			{
				return ftpsiDeviceConfiguration;
			}
			set
			{
				ftpsiDeviceConfiguration = value;
			}
		}

	}
}
