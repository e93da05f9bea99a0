/*
 * Adapts a CAN light intensity monitor node to ILightIntensityMonitor. The configuration
 * constructor finds a CanOpenNetwork in the device collection by NetworkReference and the node on
 * it by the hex DeviceReference. The Gain, Offset and ReadingCount setters refuse changes while
 * reading is active, write to the device, and then raise ParameterChanged with the values read
 * back. GetValues returns results only while reading is inactive, decoding the device's byte table
 * into 16-bit values.
 */
namespace Ellalin.Metrology.Hardware.IntensityMonitor
{
    using System;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Can.Device;
    using Ellalin.Metrology.Can.Network;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    [ActivationFactory("IntensityMonitor", false)]
    public class LightIntensityMonitorController : ILightIntensityMonitor
    {
        private Ellalin.Metrology.Can.Device.LightIntensityMonitor intensityMonitor;

        public LightIntensityMonitorController()
        { }

        public LightIntensityMonitorController(
            ConfigurationSection configSection,
            HardwareDeviceCollection devices)
            : this()
        {
            if (ReferenceEquals(configSection, null))
            {
                throw new ArgumentNullException("configSection", "[LightIntensityMonitorController.ctor] configuration section is a null reference.");
            }

            if (ReferenceEquals(devices, null))
            {
                throw new ArgumentNullException("devices", "[LightIntensityMonitorController.ctor] device collection e is a null reference.");
            }

            string reference = configSection.GetValue("NetworkReference");
            string id = configSection.GetValue("DeviceReference");
            byte nodeId = 0;
            if (id != null)
            {
                // The value is parsed as hexadecimal, so "1A" gives node 26. A missing id or "0"
                // leaves 0 and is rejected below, a non-hex string throws FormatException, and a
                // value above FF throws OverflowException.
                nodeId = Convert.ToByte(id, 16);
            }

            if (nodeId == 0)
            {
                throw new ArgumentException("[LightIntensityMonitorController.ctor] configuration contains invalid reference to intensity monitor device.");
            }

            // The result is null when the referenced device is not a CanOpenNetwork.
            var canNetwork = devices[reference] as CanOpenNetwork;
            if (ReferenceEquals(canNetwork, null))
            {
                throw new ArgumentException("[LightIntensityMonitorController.ctor] configuration contains invalid reference to can network.");
            }

            var node = canNetwork.GetCanNode(nodeId);
            // The result is null if the returned node is null or of another driver type.
            this.intensityMonitor = node as Ellalin.Metrology.Can.Device.LightIntensityMonitor;
            if (this.intensityMonitor == null)
            {
                throw new ArgumentException("[LightIntensityMonitorController.ctor] could not get an instance of the LightIntensityMonitor CAN driver");
            }
        }

        public int Gain
        {
            get
            {
                return this.intensityMonitor.GetGain();
            }

            set
            {
                if (this.intensityMonitor.IsActive())
                {
                    string message = string.Format("Cannot change parameters while intensity monitoring is active");
                    throw new InvalidOperationException(message);
                }

                // The cast keeps only the low byte in the default unchecked context, so setting
                // 300 writes 44.
                this.intensityMonitor.SetGain((byte)value);
                // The event is raised only after the device write has succeeded.
                this.onParameterChanged();
            }
        }

        public int Offset
        {
            get
            {
                return this.intensityMonitor.GetOffset();
            }

            set
            {
                if (this.intensityMonitor.IsActive())
                {
                    string message = string.Format("Cannot change parameters while intensity monitoring is active");
                    throw new InvalidOperationException(message);
                }

                // The cast truncates to the low byte in the same way as Gain.
                this.intensityMonitor.SetOffset((byte)value);
                this.onParameterChanged();
            }
        }

        public int ReadingCount
        {
            get
            {
                return this.intensityMonitor.GetReadingCount();
            }

            set
            {
                if (this.intensityMonitor.IsActive())
                {
                    string message = string.Format("Cannot change parameters while intensity monitoring is active");
                    throw new InvalidOperationException(message);
                }

                // The cast truncates to the low byte in the same way as Gain.
                this.intensityMonitor.SetReadingCount((byte)value);
                this.onParameterChanged();
            }
        }

        public bool Active
        {
            get
            {
                return this.intensityMonitor.IsActive();
            }

            // Start or stop is passed straight to the device without checking the current state.
            set
            {
                if (value)
                {
                    this.intensityMonitor.StartReading();
                }
                else
                {
                    this.intensityMonitor.StopReading();
                }
            }
        }

        public int[] GetValues()
        {
            // Returns null while reading is active, and also when the device returns no table.
            if (this.intensityMonitor.IsActive())
            {
                return null;
            }

            var values = this.intensityMonitor.GetResultTable();
            if (values == null)
            {
                return null;
            }

            // The loop turns each pair of bytes into an unsigned 16-bit value using the platform's
            // byte order, so on a little-endian machine bytes {0x34,0x12} give 4660. The table is
            // expected to have an even byte count.
            var result = new int[values.Length / 2];
            for (int i = 0; i < values.Length; i += 2)
            {
                result[i / 2] = BitConverter.ToUInt16(values, i);
            }

            return result;
        }

        /// <summary>
        /// Exposes the underlying CAN driver itself as the hardware device.
        /// </summary>
        public IHardwareDevice HardwareDevice
        {
            get
            {
                return this.intensityMonitor;
            }
        }

        public event EventHandler<LightIntensityMonitorParameterChangedEventArgs> ParameterChanged;

        private void onParameterChanged()
        {
            // Builds the arguments by reading Gain, Offset and ReadingCount back from the device,
            // which costs three reads per change even when no handler is attached.
            var eventArgs = new LightIntensityMonitorParameterChangedEventArgs(this.Gain, this.Offset, this.ReadingCount);
            if (this.ParameterChanged != null)
            {
                this.ParameterChanged(this, eventArgs);
            }
        }
    }
}
