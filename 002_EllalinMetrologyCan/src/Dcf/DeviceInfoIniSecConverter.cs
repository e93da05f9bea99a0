using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Can.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Can.Dcf
{
	/// <summary>
	/// Converter class to convert properties to an IniSection
	/// </summary>
	public sealed class DeviceInfoIniSecConverter
	{
		/// <summary>
		/// Private constructor prevents direct instantiation of the converter class.
		/// </summary>
		private DeviceInfoIniSecConverter()
		{
		}

		/// <summary>
		/// Convert a DeviceInfo object to a system interface compliant IniSection object.
		/// </summary>
		/// <param name="deviceInfo">DeviceInfo object to convert.</param>
		/// <returns>A system interface compliant IniSection object.</returns>
		public static IniSection DevInfoToIniSec( DeviceInfo deviceInfo )
		{
			IniSection iniSec = new IniSection( "DeviceInfo", string.Empty );

			// Section [DeviceInfo]
			// VendorName
			iniSec.AddKey( "VendorName", deviceInfo.VendorName );
			// VendorNumber
			iniSec.AddKey( "VendorNumber", deviceInfo.VendorNumber.ToString() );
			// ProductName
			iniSec.AddKey( "ProductName", deviceInfo.ProductName );
			// ProductNumber
			iniSec.AddKey( "ProductNumber", deviceInfo.ProductNumber.ToString() );
			// RevisionNumber
			iniSec.AddKey( "RevisionNumber", deviceInfo.RevisionNumber.ToString() );
			// OrderCode
			iniSec.AddKey( "OrderCode", deviceInfo.OrderCode );
			// SimpleBootUpMaster
			iniSec.AddKey( "SimpleBootUpMaster",
				DictionaryEntryConverter.ToString( deviceInfo.SimpleBootUpMaster ) );
			// SimpleBootUpSlave
			iniSec.AddKey( "SimpleBootUpSlave",
				DictionaryEntryConverter.ToString( deviceInfo.SimpleBootUpSlave ) );
			// Granularity
			iniSec.AddKey( "Granularity", deviceInfo.Granularity.ToString() );
			// DynamicChannelsSupported
			iniSec.AddKey( "DynamicChannelsSupported",
				DictionaryEntryConverter.ToString( deviceInfo.DynamicChannelsSupported ) );
			// GroupMessaging
			iniSec.AddKey( "GroupMessaging",
				DictionaryEntryConverter.ToString( deviceInfo.GroupMessaging ) );
			// NrOfRXPDO
			iniSec.AddKey( "NrOfRXPDO", deviceInfo.NumberOfSupportedReceivePdos.ToString() );
			// NrOfTXPDO
			iniSec.AddKey( "NrOfTXPDO", deviceInfo.NumberOfSupportedTransmitPdos.ToString() );
			// LSS_Supported
			iniSec.AddKey( "LSS_Supported",
			  DictionaryEntryConverter.ToString( deviceInfo.LssSupported ) );

			return iniSec;
		}
	}
}
