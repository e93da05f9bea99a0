/*
 * Polls a UPS over its serial port to learn whether it runs on AC or on battery.
 * GetCurrentPowerSource writes a fixed status request, waits, and reads a 7-byte header whose last
 * two characters give the payload length; it then reads the payload and checks one byte. Connect
 * raises the read timeout to one second before connecting.
 */
using System;
using System.Threading;

using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ups
{
	/// <summary>
	/// Represents a UPS device.
	/// </summary>
	[ActivationFactory("TrippLiteCS2", false)]
	public class TrippLiteCS2UpsDevice : TrippLiteUpsDevice, IUpsDevice
	{
		/// <summary>
		/// The request bytes are sent unchanged on every poll; the receive buffer is reused for
		/// both the header and the payload.
		/// </summary>
		private byte[] statusTransmitBuffer = new byte[] { 0x7e, 0x30, 0x30, 0x50, 0x30, 0x30, 0x33, 0x53, 0x54, 0x42};
		private byte[] statusReceiveBuffer = new byte[128];

		#region Construction
		public TrippLiteCS2UpsDevice()
		{
		}

		public TrippLiteCS2UpsDevice(ConfigurationSection configuration, HardwareDeviceCollection devices)
			: base(configuration, devices)
		{
		}
		#endregion

		#region Overrides of HardwareDevice
		/// <summary>
		/// Connects to device.
		/// </summary>
		protected override void Connect()
		{
			if (CommSettings != null)
			{
				CommSettings.ReadTimeout = 1 * 1000;
			}
			base.Connect();
		}

		#endregion

		#region Implementation of IUpsDevice

		/// <summary>
		/// The internal power source the device is currently drawing from.
		/// </summary>
		public PowerSource GetCurrentPowerSource()
		{
			int bufferLength;
			PowerSource powerSource = PowerSource.None;

			// Locking the instance keeps concurrent polls from interleaving their writes and reads
			// on the port.
			lock (this)
			{
				if (IsInitialized && IsConnected)
				{
					// Specify the data area in the buffer, and the maximum number
					// of bytes to write.
					SerialPort.Write(statusTransmitBuffer, 0, statusTransmitBuffer.Length);
					Thread.Sleep(500);
					try
					{
						// AC is the default once the request has been sent, so a short header or
						// payload leaves AC as the result.
						powerSource = PowerSource.AC;

						// Read first 7 bytes of response.
						bufferLength = SerialPort.Read(statusReceiveBuffer, 0, 7);
						if (bufferLength == 7)
						{
							// Header bytes 5 and 6 are parsed as a decimal number; for example,
							// the text 12 makes the next read expect 12 payload bytes. Only
							// timeouts and unreadable lengths are turned into UpsCommunicationErrorException.
							string lenStr = System.Text.Encoding.ASCII.GetString(statusReceiveBuffer, 5, 2);
							int dataLen = int.Parse(lenStr);

							bufferLength = SerialPort.Read(statusReceiveBuffer, 0, dataLen);
							if (bufferLength == dataLen)
							{
								// Battery is reported only when payload byte 4 equals 0x33.
								if (statusReceiveBuffer[4] == 0x33)
								{
									powerSource = PowerSource.Battery;
								}
							}
						}
					}
					catch (TimeoutException e)
					{
						powerSource = PowerSource.None;
						throw new UpsCommunicationErrorException("Timed out waiting for ups response.", e);
					}
					catch (FormatException e)
					{
						powerSource = PowerSource.None;
						throw new UpsCommunicationErrorException("Malformed ups response length.", e);
					}
				}
			}
			return powerSource;
		}
		#endregion
	}
}
