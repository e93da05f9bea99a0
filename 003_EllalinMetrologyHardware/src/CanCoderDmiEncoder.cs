/*
 * Adapts a CANcoder device from the hardware device collection to the IDmiEncoder interface,
 * exposing its two encoder channels, preset values, homing status and capture buffer. The
 * configuration constructor resolves the device once by its DeviceReference value, and every
 * member afterwards reads or writes that device directly.
 */
using System;
using System.Text;

using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware
{
    [ActivationFactoryAttribute("CANcoder Encoder", false)]
    public class CanCoderDmiEncoder : IDmiEncoder
    {
        Ellalin.Metrology.Can.Device.CanCoder encoderDevice;

        /// <summary>
        /// Leaves encoderDevice null, so every IDmiEncoder member throws NullReferenceException
        /// unless the configuration constructor was used.
        /// </summary>
        public CanCoderDmiEncoder()
        {
        }

        public CanCoderDmiEncoder(ConfigurationSection configSection, HardwareDeviceCollection devices) : this()
        {
            if (configSection == null)
            {
                throw new ArgumentNullException("configSection", "CanCoderDmiEncoder configuration section is a null reference.");
            }

            if (devices == null)
            {
                throw new ArgumentNullException("devices", "CanCoderDmiEncoder device collection is a null reference.");
            }

            string deviceReference = configSection.GetValue("DeviceReference");
            // The as cast yields null when the referenced entry is not a CanCoder, which the check
            // below turns into an ArgumentException.
            encoderDevice = devices[deviceReference] as Ellalin.Metrology.Can.Device.CanCoder;

            if (encoderDevice == null)
                throw new ArgumentException("Invalid CANcoder device reference.");
        }

        #region IDmiEncoder Members

        /// <summary>
        /// Only channels 1 and 2 map to hardware; any other ID returns -1 instead of throwing.
        /// </summary>
        public int GetPosition(int channelId)
        {
            switch (channelId)
            {
                case 1:
                    return encoderDevice.Encoder1Position;
                case 2:
                    return encoderDevice.Encoder2Position;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The attribute is needed because uint is not CLS-compliant; unknown channels report a
        /// preset of 0.
        /// </summary>
        [CLSCompliant(false)]
        public uint GetPreset(int channelId)
        {
            switch (channelId)
            {
                case 1:
                    return encoderDevice.Encoder1PresetValue;
                case 2:
                    return encoderDevice.Encoder2PresetValue;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Writes for channels other than 1 and 2 are ignored without error.
        /// </summary>
        [CLSCompliant(false)]
        public void SetPreset(int channelId, uint preset)
        {
            switch (channelId)
            {
                case 1:
                    encoderDevice.Encoder1PresetValue = preset;
                    break;
                case 2:
                    encoderDevice.Encoder2PresetValue = preset;
                    break;
            }
        }

        public void Reset()
        {
            encoderDevice.ResetDmi();
        }

        public void ResetHomeRequired()
        {
            encoderDevice.ResetHomeRequired();
        }

        /// <summary>
        /// Read from the device's status word on every access, so the value can change between
        /// calls.
        /// </summary>
        public bool IsHomingRequired
        {
            get 
            { 
                return encoderDevice.StatusWord.IsHomingRequired; 
            }
        }

        public int BufferSize
        {
            get { return encoderDevice.CaptureBufferSize; }
        }

        public int[] Buffer
        {
            get { return encoderDevice.CaptureBuffer; }
        }

        #endregion
    }
}
