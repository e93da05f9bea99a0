using System;
using System.IO.Ports;
using System.Threading;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Instrument.Interfaces.Exceptions;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware.Ups
{
    /// <summary>
    /// Protocol parser for CS1 Backup product from TrippLite
    /// brief description:
    /// - Polling based command/query communication protocol
    /// - Serial port configuration 1200bits/sec, 8 bits, No parity, No flow control
    /// <para>Example configuration:</para>
    /// <add name="TrippLiteUPS"
    /// typeName="TrippLiteCS1"
    /// versionString="1.0.0.0" >
    /// <para>    </para>
    /// <add name="serial"
    /// portName="COM1"
    /// baudRate="1200"
    /// dataBits="8"
    /// stopBits="1"
    /// parity="None"
    /// enableRtsCts="false"
    /// flowControl="None"
    /// timeout="7000"
    /// noResponseTimeout="1500"
    /// sequenceTimeout="10000"
    /// replyLinefeedChar="10"
    /// sendLinefeedChar="13"
    /// outgoingQueueSize="3"
    /// validateControlCharacter="T"
    /// validateNegotiationMode="T"
    /// validateUpsSystemOperatingMode="T"
    /// validateCommandResults="F"
    /// />
    /// </add>
    /// </summary>
	[ActivationFactory("TrippLiteCS1")]
    public class TrippLiteCS1UpsDevice : TrippLiteUpsDevice, IUpsDevice
    {
        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public TrippLiteCS1UpsDevice()
        {
        }

        /// <summary>
        /// UPS Device Constructor
        /// </summary>
        /// <param name="configuration">com port configuration settings</param>
        /// <param name="devices">Devices collection - unused</param>
        public TrippLiteCS1UpsDevice(ConfigurationSection configuration, HardwareDeviceCollection devices)
            : base(configuration, devices)
        {
        }

        #endregion constructor

        // (HEX version) - status query command bytes
        // 3a 53 ac 0d   = ":S\254\r"

        private byte[] statusTransmitBuffer = new byte[]
        {
            0x3a, 0x53, 0xac, 0x0d
        };

        private byte[] statusReceiveBuffer = new byte[20];

        /// <summary>
        /// set query command:
        /// The response from the UPD contains the source of the power - AC is normal or in
        /// battery backup mode.
        /// </summary>
        /// <returns></returns>
        public PowerSource GetCurrentPowerSource()
        {
            PowerSource state = PowerSource.None;

            if (base.IsInitialized && this.IsConnected)
            {
                SerialPort.Write(statusTransmitBuffer, 0, statusTransmitBuffer.Length);

                // small pause seams to be needed to get the expected response length
                // delay between write and read
                Thread.Sleep(100);
                try
                {
                    // the status response command back is 8 bytes
                    // 3a 01 00 00 00 aa 95 0d
                    // - This may vary slightly
                    int bytesRead = SerialPort.Read(statusReceiveBuffer, 0, 8);

                    state = PowerSource.AC;

                    if (bytesRead == 8)
                    {
                        if (statusReceiveBuffer[4] != 0)
                        {
                            state = PowerSource.Battery;
                        }
                    }
                }
                catch (TimeoutException)
                {
                    state = PowerSource.AC;
                }
            }

            return state;
        }
    }
}
