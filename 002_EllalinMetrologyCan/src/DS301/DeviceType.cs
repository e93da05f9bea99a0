/*
 * Wraps a 32-bit CANopen device type value and splits it into the profile number (low 16 bits) and
 * the profile information (high 16 bits).
 */
using System;


namespace Ellalin.Metrology.Can.DS301
{
	/// <summary>
	/// Holds a reference to a device type register value.
	/// </summary>
	/// <remarks>
	/// 	<para><b>Change History</b></para>
	/// 	<list type="table">
	/// 		<listheader>
	/// 			<term>Date</term>
	/// 			<description>Description</description>
	/// 		</listheader>
	/// 		<item>
	/// 			<term>6/5/2008</term>
	/// 			<description>Initial revision.</description>
	/// 		</item>
	/// 	</list>
	/// </remarks>
	public class DeviceType
	{
		private const uint multipleModuleDevice = 0x0FFF;

		private uint deviceType;

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="type"></param>
		[CLSCompliant(false)]
		public DeviceType(uint type)
		{
			deviceType = type;
		}

		/// <summary>
		/// Gets the profile (device) type. 
		/// </summary>
		/// <remarks>
		/// Bits 0 to 15 contain information about the used CANopen Device Profile.
		/// For CANopen I/O Devices (CiA DS401) the additional byte 3 and byte 4 contain
		/// the value zero.
		/// </remarks>
		public int ProfileNumber
		{
			get { return Convert.ToInt32(deviceType & 0x0000ffff); }
		}

		/// <summary>
		/// Gets the device profile details. Bits 16 to 31 contain additional information
		/// about the capabilities of the CANopen device. These may vary depending on
		/// the used device profile.
		/// </summary>
		public int ProfileInformation
		{
			// For example, 0x0FFF0191 gives ProfileNumber 0x0191 (401) and ProfileInformation
			// 0x0FFF. The mask and shift keep both results within 0 to 0xFFFF, so Convert.ToInt32
			// cannot overflow.
			get { return Convert.ToInt32((deviceType & 0xffff0000) >> 16); }
		}

		/// <summary>
		/// Gets the device type
		/// </summary>
		[CLSCompliant(false)]
		public uint DeviceTypeRegister
		{
			get { return deviceType; }
		}

		/// <summary>
		/// Gets a boolean indicating that the device is a multiple device module.
		/// </summary>
		public bool IsMultipleDeviceModule
		{
			// True only when all twelve low bits of the profile information are set, so 0x0FFF and
			// 0x1FFF qualify but 0x0FFE does not.
			get { return (ProfileInformation & multipleModuleDevice) == multipleModuleDevice; }
		}

	}
}
