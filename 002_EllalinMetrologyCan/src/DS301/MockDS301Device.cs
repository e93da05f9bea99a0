using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.DS301 {
	/// <summary>
	/// Mock CANopen device for offline operation.
	/// </summary>
	[CLSCompliant(false)]
	[DS301Device(DS301DeviceType.Mock)]
	public class MockDS301Device : IDS301Device {
		#region Private Data Members
		private readonly DeviceConfiguration deviceConfig;
		private readonly byte mockNodeId;
		private readonly IDS301CommunicationProfile communicationProfile;
		private readonly IDS301ProgrammingProfile programmingProfile;
		private bool verifyConfigurationByHeartbeat;
		private bool configurationAllowed;
		#endregion
		#region Public Methods
		/// <summary>
		/// Creates an MockDS301Device object that can be used in offline operation.
		/// </summary>
		public MockDS301Device() {
			configurationAllowed = true;
		}

		/// <summary>
		/// Creates an MockDS301Device object that can be used in offline operation.
		/// </summary>
		/// <param name="deviceConfig">The configuration/dictionary to be used with
		/// this MockDS301Device. The complete SDOs available will be defined at runtime
		/// by the contents of this Device Configuration.</param>
		public MockDS301Device(DeviceConfiguration deviceConfig) : this() {
			this.deviceConfig = deviceConfig;
			// CommunicationProfile and Programming Profile need to be created after the deviceConfig
			// is set. Initialized to NULL prior;
			MockDS301CommunicationProfile cp = new MockDS301CommunicationProfile();
			cp.Initialize(this);
			this.communicationProfile = cp;

			MockDS301ProgrammingProfile pp = new MockDS301ProgrammingProfile();
			pp.Initialize(this);
			this.programmingProfile = pp;
		}

		/// <summary>
		/// Creates an MockDS301Device object that can be used in offline operation.
		/// </summary>
		/// <param name="nodeId">The node id that will be assigned to this MockDS301Device.</param>
		public MockDS301Device(byte nodeId) : this() {
			mockNodeId = nodeId;
		}

		/// <summary>
		/// Creates an MockDS301Device object that can be used in offline operation.
		/// </summary>
		/// <param name="nodeId">The node id that will be assigned to this MockDS301Device.</param>
		/// <param name="deviceConfig">The configuration/dictionary to be used with
		/// this MockDS301Device. The complete SDOs available will be defined at runtime
		/// by the contents of this Device Configuration.</param>
		public MockDS301Device(byte nodeId, DeviceConfiguration deviceConfig) : this() {
			this.deviceConfig = deviceConfig;
			mockNodeId = nodeId;
			// CommunicationProfile and Programming Profile need to be created after the deviceConfig
			// is set. Initialized to NULL prior;
			MockDS301CommunicationProfile cp = new MockDS301CommunicationProfile();
			cp.Initialize(this);
			this.communicationProfile = cp;

			MockDS301ProgrammingProfile pp = new MockDS301ProgrammingProfile();
			pp.Initialize(this);
			this.programmingProfile = pp;

		}

		/// <summary>
		/// Will write a SDO value to the MockDS301Device with the corresponding
		/// index and sub index.
		/// </summary>
		/// <param name="index">Dictionary index for SDO to send to the device.</param>
		/// <param name="subIndex">Dictionary sub-index for SDO to send to the device.</param>
		/// <param name="buffer">The information to be written to the device.</param>
		[CLSCompliant(false)]
		public void SdoWrite(UInt16 index, byte subIndex, byte[] buffer) {
			Sdo txSdo = new Sdo(NodeId, index, subIndex, buffer);

			SdoWrite(txSdo);
		}

		/// <summary>
		/// Will write a SDO (Service Data Obect) to the MockDS301Device. The Index,
		/// SubIndex, and Data size are specified in the Sdo object.
		/// </summary>
		/// <param name="sdo">Sdo to be sent to the device.</param>
		public virtual void SdoWrite(Sdo sdo) {
			if (deviceConfig != null) {
				VarObject varObj = deviceConfig.Dictionary.VarObjects.GetVarObjectByIndex((ushort)sdo.Index, (byte)sdo.SubIndex);

				if (varObj != null) {
					try {
						string format = string.Empty;
						// If the ParameterValue is represented in Hex, we need to force uppercase
						// conversion any letter values. (i.e - FF vs. ff)
						if (varObj.ParameterValue != null && varObj.ParameterValue.Contains("0x"))
							format = "X";

						varObj.ParameterValue = DictionaryEntryConverter.ToString((DictionaryEntryDataType)varObj.DataType, sdo.Data, format);
					} catch { }
				}
			}
		}

		/// <summary>
		/// Will read an SDO from the Device specified at the given index and sub-index.
		/// </summary>
		/// <param name="index">Index of the SDO to read.</param>
		/// <param name="subIndex">Sub-Index of the SDO to read.</param>
		/// <param name="size">Size of SDO in bytes.</param>
		/// <returns>An Sdo containing specified information.</returns>
		public Sdo SdoRead(UInt16 index, byte subIndex, int size) {
			Sdo sdo = new Sdo(NodeId, index, subIndex, size);

			SdoRead( sdo );

			return sdo;
		}

		/// <summary>
		/// Will read a SDO from the MockDS301Device. SDO will be populated with the requested data.
		/// </summary>
		/// <param name="sdo">Sdo object containing the appropriate Index and SubIndex for the request.
		/// Upon method completion, the SDO will be populated with the requested data.</param>
		public void SdoRead(Sdo sdo) {
			// Clear & Initialize the Data Buffer.
			for (int i = 0; i < sdo.Data.Length; ++i)
				sdo.Data[i] = 0;

			if (deviceConfig != null) {
				VarObject varObj = deviceConfig.Dictionary.VarObjects.GetVarObjectByIndex((ushort)sdo.Index, (byte)sdo.SubIndex);
				if (varObj != null) {
					try {
						byte[] sobuf = DictionaryEntryConverter.GetBytes((DictionaryEntryDataType)varObj.DataType, varObj.ParameterValue);
						Array.Copy(sobuf, sdo.Data, Math.Min(sobuf.Length, sdo.Data.Length));
					} catch { }
				}
			}
		}

		/// <summary>
		/// Method does nothing, no PDOs are supported.
		/// </summary>
		/// <returns>PDO</returns>
		public Pdo GetPdo() {
			return null;
		}

		/// <summary>
		/// Method does nothing, no PDOs are supported.
		/// </summary>
		/// <param name="pdo">PDO object.</param>
		public void RequestPdo(Pdo pdo) {
			// Not required.
		}

		/// <summary>
		/// Sends the data in a PDO to IDS301 SDOs
		/// </summary>
		/// <param name="pdo">PDO object.</param>
		public void TransmitPdo(Pdo pdo) {
			// Convert PDO format objects to individual SDOs
			Sdo[] sdoBuf = TransmitPdoToSdoArray(pdo);

			// Handle each sdo the same as if it was a single inbound request
			for (int i=0; i < sdoBuf.Length; ++i) {
				this.SdoWrite(sdoBuf[i]);
			}
		}

		/// <summary>
		/// Method does nothing, no PDOs are supported.
		/// </summary>
		/// <param name="pdo">PDO object.</param>
		public void RegisterPdo(Pdo pdo) {
			// Not required.
		}

		/// <summary>
		/// Method does nothing, no PDOs are supported.
		/// </summary>
		/// <param name="pdo">PDO object.</param>
		/// <param name="callback">EventHandler for PDO.</param>
		public void RegisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback) {
			// Not required.
		}

		/// <summary>
		/// Method does nothing, no PDOs are supported.
		/// </summary>
		/// <param name="pdo">PDO object.</param>
		/// <param name="callback">EventHandler for PDO.</param>
		public void UnregisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback) {
			// Not required.
		}

		/// <summary>
		/// Method does nothing, no CAN Emergency Messages are supported.
		/// </summary>
		/// <param name="nodeId">Node ID to register event callback for.</param>
		/// <param name="callback">Callback to call when a CAN emergency message is received for the specified node Id.</param>
		public void RegisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback) {
			// Not required.
		}

		/// <summary>
		/// Method does nothing, no CAN Emergency Messages are supported.
		/// </summary>
		/// <param name="nodeId">Node ID to register event callback for.</param>
		/// <param name="callback">Callback to remove from the collection of CAN emergency message recipients.</param>
		public void UnregisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback) {
			// Not required.
		}

		/// <summary>
		/// Gets the CommunicationProfile for the MockDS301Device.
		/// </summary>
		public IDS301CommunicationProfile CommunicationProfile {
			get { return communicationProfile; }
		}

		/// <summary>
		/// Gets the ProgrammingProfile for the MockDS301Device.
		/// </summary>
		public IDS301ProgrammingProfile ProgrammingProfile {
			get { return programmingProfile; }
		}

		/// <summary>
		/// Gets the object dictionary for the MockDS301Device.
		/// </summary>
		public ObjectDictionary Dictionary {
			get { return deviceConfig.Dictionary; }
		}

		/// <summary>
		/// Gets the device configuration for the MockDS301Device.
		/// </summary>
		public DeviceConfiguration Configuration {
			get { return deviceConfig; }
		}

		/// <summary>
		/// Gets or sets a boolean value indicating if the
		/// configuration is verified by heartbeat.
		/// </summary>
		public bool VerifyConfigurationByHeartbeat {
			get { return verifyConfigurationByHeartbeat; }
			set { verifyConfigurationByHeartbeat = value; }
		}

		/// <summary>
		/// Indicates if Configuration is allowed on MockDS301Device.
		/// </summary>
		public bool IsConfigurationAllowed {
			get { return configurationAllowed; }
			set { configurationAllowed = value; }
		}

		/// <summary>
		/// Gets the node Id for the MockDS301Device.
		/// </summary>
		public byte NodeId  {
			get { return mockNodeId; }
		}

		/// <summary>
		/// Gets the NMT State for the MockDS301Device.
		/// </summary>
		public NodeState NmtState {
			get { return NodeState.No; }
		}

		/// <summary>
		/// Gets a boolean value indicating if Sleep Mode is Supported.
		/// </summary>
		public bool IsSleepModeSupported {
			get { return false; }
			set {}
		}
		#endregion

		#region Protected Functions
		/// <summary>
		/// Sends the data in a PDO to IDS301 SDOs
		/// </summary>
		/// <param name="pdo">PDO object.</param>
		/// <returns>SDO Array corresponding to the PDO Data</returns>
		protected Sdo[] TransmitPdoToSdoArray(Pdo pdo) {
			
			// Identify the corresponding TX PDO Mapping for this CAN PDO's ID
			PdoMap sourcePdoMap = null;
			
			if (null != pdo && null != deviceConfig) {
				foreach (PdoMap pdoMap in this.Dictionary.TransmitPdoMaps) {
					if ((pdoMap.CobId & 0x7FF) == pdo.CobId.Id) { // Only get last 11 bits of COB ID
						if (!pdoMap.IsEnabled)
							break;
						else {
							sourcePdoMap = pdoMap;
							break;
						}
					}
				}
			}

			if (null == sourcePdoMap)
				return new Sdo[0];

			// Convert PDO data into SDO Format
			List<Sdo> sdoBuf = new List<Sdo>();
			Sdo newSdo = null;

			foreach (PdoVarObject mappedObject in sourcePdoMap.PdoVarObjects) {
				try {
					newSdo = new Sdo( this.NodeId,
									  mappedObject.MappedObject.Index,
									  mappedObject.MappedObject.SubIndex,
									  PdoDataProcessor.ExtractDataFromPdo(mappedObject, pdo.Data));
					sdoBuf.Add( newSdo );
				} catch {}
			}
			return sdoBuf.ToArray();
		}
		#endregion
	}
}
