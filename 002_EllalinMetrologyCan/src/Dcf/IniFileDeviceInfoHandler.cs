using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Can.Dcf {
	/// <summary>
	/// Provides methods for handling and validating a DeviceInfo, DeviceParameter and ObjectList information
	/// contained in an IniFile object.
	/// </summary>
	public sealed class IniFileDeviceInfoHandler {

		private static readonly ILog log = LogManager.GetLogger(typeof(IniFileDeviceInfoHandler));

		/// <summary>
		/// Gets the DeviceInfo object from the IniFile.
		/// </summary>
		/// <param name="iniFile">The IniFile containing the DeviceInfo object.</param>
		public DeviceInfo GetDeviceInfo(IniFile iniFile) {
			DeviceInfo deviceInfo = new DeviceInfo();
			IniSection deviceInfoSection = iniFile.GetSection("DeviceInfo", true);
			if (deviceInfoSection == null) {
				string message = string.Format("Section [{0}] not found.", "DeviceInfo");
				OnDcfValidationEvent(message, "DeviceInfo", DcfValidationError.MandatorySectionMissing);
				return deviceInfo;
			}

			IniKey key = new IniKey();
			IniKeyCollection keys;
			try {
				keys = deviceInfoSection.Keys;
				#region Foreach IniKey in DeviceInfo Section
				foreach (IniKey iniKey in keys) {
					key = iniKey;
					switch (iniKey.Key.ToLower()) {
						case "vendorname":
							deviceInfo.VendorName = iniKey.Value;
							break;
						case "vendornumber":
							deviceInfo.VendorNumber = DictionaryEntryConverter.ParseUInt32(iniKey.Value);
							break;
						case "productname":
							deviceInfo.ProductName = iniKey.Value;
							break;
						case "productnumber":
							deviceInfo.ProductNumber = DictionaryEntryConverter.ParseUInt32(iniKey.Value);
							break;
						case "revisionnumber":
							deviceInfo.RevisionNumber = DictionaryEntryConverter.ParseUInt32(iniKey.Value);
							break;
						case "ordercode":
							deviceInfo.OrderCode = iniKey.Value;
							break;
						case "simplebootupmaster":
							deviceInfo.SimpleBootUpMaster = DictionaryEntryConverter.ParseBool(iniKey.Value);
							break;
						case "simplebootupslave":
							deviceInfo.SimpleBootUpSlave = DictionaryEntryConverter.ParseBool(iniKey.Value);
							break;
						case "granularity":
							deviceInfo.Granularity = DictionaryEntryConverter.ParseByte(iniKey.Value);
							break;
						case "dynamicchannelssupported":
							uint valueu = DictionaryEntryConverter.ParseUInt32(iniKey.Value);
							deviceInfo.DynamicChannelsSupported = (valueu == 0 ? false : true);
							break;
						case "groupmessaging":
							deviceInfo.GroupMessaging = DictionaryEntryConverter.ParseBool(iniKey.Value);
							break;
						case "nrofrxpdo":
							deviceInfo.NumberOfSupportedReceivePdos = DictionaryEntryConverter.ParseByte(iniKey.Value);
							break;
						case "nroftxpdo":
							deviceInfo.NumberOfSupportedTransmitPdos = DictionaryEntryConverter.ParseByte(iniKey.Value);
							break;
						case "lss_supported":
							deviceInfo.LssSupported = DictionaryEntryConverter.ParseBool(iniKey.Value);
							break;
						case "baudrate_10":
						case "baudrate_20":
						case "baudrate_50":
						case "baudrate_125":
						case "baudrate_250":
						case "baudrate_500":
						case "baudrate_800":
						case "baudrate_1000":
							{
								// handled separately for communication profile setup @ programming time
								break;
							}
						default:
							string ccd = string.Format("[GetDeviceInfo], section [DeviceInfo] contains unknown keyword ({0}).", iniKey.Key);
							DcfException dce= new DcfException(ccd, DcfValidationError.UnknownKeyword);
							this.OnDcfValidationEvent(new DcfValidationEventArgs(dce,DcfValidationSeverity.Warning));
							break;
					}
				}
				#endregion
			} catch (FormatException e) {
				string message = string.Format("[DeviceInfo].{0} entry contains a formatting error.", key.Key);
                DcfException ex = new DcfException(message, DcfValidationError.InvalidKeyValue, e);
				OnDcfValidationEvent(new DcfValidationEventArgs(ex, DcfValidationSeverity.Error));
			}
			return deviceInfo;
		}

		/// <summary>
		/// Raises a DcfValidationEvent.
		/// </summary>
		/// <param name="message">message contained in the event.</param>
		/// <param name="section">section of EDS or DCF file processed when the DcfValidationEvent occurred.</param>
		private void OnDcfValidationEvent(string message, string section) {
			OnDcfValidationEvent(message, section, DcfValidationError.Generic);
		}

		/// <summary>
		/// Raises a DcfValidationEvent.
		/// </summary>
		/// <param name="message">message contained in the DcfValidationEvent.</param>
		/// <param name="section">section of EDS or DCF file used while DcfValidationEvent occurred.</param>
		/// <param name="error">error code associated with this DcfValidationEvent.</param>
		private void OnDcfValidationEvent(string message, string section, DcfValidationError error) {
			DcfException dcfException = new DcfException(message, section, error);
			DcfValidationEventArgs args = new DcfValidationEventArgs(dcfException, DcfValidationSeverity.Error);
			OnDcfValidationEvent(args);
		}

		/// <summary>
		/// Raises a DcfValidationEvent.
		/// </summary>
		/// <param name="message">message contained in the DcfValidationEvent.</param>
		/// <param name="section">section of EDS or DCF file used while DcfValidationEvent occurred.</param>
		/// <param name="error">error code associated with this DcfValidationEvent.</param>
		/// <param name="innerException">innerException associated with this DcfValidationEvent.</param>
		private void OnDcfValidationEvent(string message, string section, DcfValidationError error, Exception innerException) {
			DcfException dcfException = new DcfException(message, section, error, innerException);
			DcfValidationEventArgs args = new DcfValidationEventArgs(dcfException, DcfValidationSeverity.Error);
			OnDcfValidationEvent(args);
		}

		/// <summary>
		/// Raises a DcfValidationEvent, or throws the Exception in the DcfValidationEventArgs if
		/// the ValidationEvent has no subscribers and the severity is an error.
		/// </summary>
		/// <param name="e">DcfValidationEventArgs associated with this DcfValidationEvent.</param>
		private void OnDcfValidationEvent(DcfValidationEventArgs e) {
			if (ValidationEvent != null) {
				ValidationEvent(this, e);
				if (e.IgnoreEvent == false) {
						throw e.Exception;
				}
			} else {
				if (e.Severity == DcfValidationSeverity.Error) {
					throw e.Exception;
				} else {
					if (log.IsDebugEnabled) {
						log.Debug(e.Exception.Message);
					}
				}
			}
		}

		/// <summary>
		/// Event occuring when a file is being validated.
		/// </summary>
		public event EventHandler<DcfValidationEventArgs> ValidationEvent;
	}
}
