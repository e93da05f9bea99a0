#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// The Triple PZT Driver contains an error register to communicate fault information.
	/// This is a list of the masks that describe and manage the error bit field.
	/// </summary>
	[Flags]
	public enum TriplePztErrorRegister
	{
		/// <summary>If set, the larger aperture channel is improperly configured.</summary>
		LargeApertureChannelAFault = 0x01,

		/// <summary>If set, the small aperture channel is improperly configured.</summary>
		LargeApertureChannelBFault = 0x02,

		/// <summary>If set, the HIGH aperture channel is improperly configured.</summary>
		LargeApertureChannelCFault = 0x04,

		/// <summary>If set, the high voltage power supply has detected ann under voltage fault</summary>
		HighVoltageUnderVolt = 0x10,

		/// <summary>If set, the high voltage power supply has detected ann over voltge fault</summary>
		HighVoltageOverVolt = 0x20,

		/// <summary>If set, the CAN controller has lost network sync</summary>
		SyncLoss = 0x40
	}
}
