/*
 * Decodes a configuration byte into two flags: bit 0x40 sets IsMotorized and bit 0x04 sets
 * IsEncoded. For example, 0x44 gives both true and 0x40 only motorized. The parameterless
 * constructor leaves both false.
 */
using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
	public class MotorConfiguration
	{
		public MotorConfiguration()
		{
		}

		private const int motorConfigurationMotorizedBitMask = 0x40;
		private const int motorConfigurationEncoderBitMask = 0x04;

		public MotorConfiguration(byte configuration) : this()
		{
			encoded = Convert.ToBoolean(configuration & motorConfigurationEncoderBitMask);
			motorized = Convert.ToBoolean(configuration & motorConfigurationMotorizedBitMask);
		}

		private bool motorized = false;
		public bool IsMotorized
		{
			get { return motorized; }
		}

		private bool encoded = false;
		public bool IsEncoded
		{
			get { return encoded; }
		}
	}
}
