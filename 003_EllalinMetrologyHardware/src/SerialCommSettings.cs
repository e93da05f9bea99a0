/*
 * Holds serial port parameters, with defaults of 2400 baud, no parity, 8 data bits, one stop bit
 * and a 100 ms read timeout. Only the port name and baud rate are read from and written to a
 * configuration section; parity, data bits, stop bits and timeout change only through their
 * properties.
 */
using System.IO.Ports;

using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware
{
	/// <summary>
	/// Settings for configuring a serial port.
	/// </summary>
	public class SerialCommSettings
	{
		/// <summary>
		/// Port name.
		/// </summary>
		public const string DefaultPortName = "Com1";
		/// <summary>
		/// Baud rate of the port.
		/// </summary>
		public const int DefaultBaudRate = 2400;
		/// <summary>
		/// Parity of the port.
		/// </summary>
		public const Parity DefaultParity = Parity.None;
		/// <summary>
		/// Data bits.
		/// </summary>
		public const int DefaultDataBits = 8;
		/// <summary>
		/// Stop bits.
		/// </summary>
		public const StopBits DefaultStopBits = StopBits.One;
		/// <summary>
		/// Read timeout in ms.
		/// </summary>
		public const int DefaultReadTimeout = 100;

		#region Private Fields
		private string portName;
		private int baudRate;
		private Parity parity;
		private int dataBits;
		private StopBits stopBits;
		private int readTimeout;
		#endregion

		#region Construction
		/// <summary>
		/// Creates a serial comm setting initialized to default values.
		/// </summary>
		public SerialCommSettings()
		{
			// Every setting starts from its Default constant, so an unconfigured instance
			// describes Com1 at 2400 baud with 8 data bits, no parity and one stop bit.
			portName = DefaultPortName;
			baudRate = DefaultBaudRate;
			parity = DefaultParity;
			dataBits = DefaultDataBits;
			stopBits = DefaultStopBits;
			readTimeout = DefaultReadTimeout;
		}
		#endregion

		#region Serialization Functions
		/// <summary>
		/// Parses previous dumped settings to build serial comms
		/// settings object.
		/// </summary>
		/// <param name="settings">Instance object containing serial comm settings.</param>
		public void ParseSettings(ConfigurationSection settings)
		{
			// A null section leaves all current values untouched.
			if (settings != null)
			{
				// A missing key falls back to the Default constant rather than to the value
				// already held, so parsing can reset a PortName that was set earlier.
				portName = settings.GetValue("PortName", DefaultPortName);
				baudRate = settings.GetValue("BaudRate", DefaultBaudRate);
            }
		}

		/// <summary>
		/// Serializes serial comm settings.
		/// </summary>
		/// <returns>Serial comm settings as a configuration section instance object.</returns>
		public ConfigurationSection ToSettings()
		{
			// Writes the same two keys that ParseSettings reads, under a section named Comm, so a
			// round trip keeps only the port name and baud rate.
			ConfigurationSection section = new ConfigurationSection("Comm");
			section.AddKey("PortName", PortName);
			section.AddKey("BaudRate", BaudRate.ToString());
			return section;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Port name of the serial communication port.
		/// </summary>
		public string PortName
		{
			get { return portName; }
			set { portName = value; }
		}

		/// <summary>
		/// Baud rate of the serial communication port.
		/// </summary>
		public int BaudRate
		{
			get { return baudRate; }
			set { baudRate = value; }
		}
		/// <summary>
		/// Parity of the serial communication port.
		/// </summary>
		public Parity Parity
		{
			get { return parity; }
			set { parity = value; }
		}
		/// <summary>
		/// Data bits of the serial communication port.
		/// </summary>
		public int DataBits
		{
			get { return dataBits; }
			set { dataBits = value; }
		}
		/// <summary>
		/// Stop bits of the serial communication port.
		/// </summary>
		public StopBits StopBits
		{
			get { return stopBits; }
			set { stopBits = value; }
		}

		/// <summary>
		/// Gets and sets the read timeout.
		/// </summary>
		public int ReadTimeout
		{
			// In milliseconds; it is not part of ParseSettings or ToSettings, so it must be set in
			// code.
			get { return readTimeout; }
			set { readTimeout = value; }
		}
		#endregion
	}
}
