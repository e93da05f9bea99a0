using System;
using System.Text;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.DS301 {
	/// <summary>
	/// Provides the standard up to DS301 CiA DS 301 V3.02 or later implementation for
	/// programming profiles.
	/// </summary>
	/// <remarks>
	/// The public interface provides access to the common features of node configuration
	/// and management. For more advanced features access objects entries in the node
	/// directly via SDOs.
	/// </remarks>
	class VirtualDS301ProgrammingProfile : IDS301ProgrammingProfile {
		#region Fields

		// index of the verify configuration object in the communication profile
		private const ushort VerifyConfigurationObjectIndex = 0x1020;

		private IDS301Device ds301Device;

		// node configuration needed when working with off-line node
		private DeviceConfiguration deviceConfiguration;

		#endregion

		#region Public Interface

		/// <summary>
		/// Gets the virtual node's object dictionary.
		/// </summary>
		/// <value>
		/// The virtual node's object dictionary being used in the profile.
		/// </value>
		public ObjectDictionary Dictionary {
			get { return deviceConfiguration.Dictionary; }
		}

		/// <summary>
		/// Gets the virtual node's configured node id.
		/// </summary>
		/// <value>
		/// The virtual node's configured node id.
		/// </value>
		public byte NodeId {
			get { return ds301Device == null ? (byte) 0 : ds301Device.NodeId; }
		}

		/// <summary>
		/// Initializes the programming profile by registering the associated
		/// device and its configuration. 
		/// </summary>
		/// <param name="node">The node being configured.</param>
		public void Initialize(IDS301Device node) {
			ds301Device = node;
			deviceConfiguration = node.Configuration;
		}

		/// <summary>
		/// Determines if the specified programming profile feature is supported by the profile.
		/// </summary>
		/// <param name="feature">The programming profile feature being tested.</param>
		/// <returns>True if the specified feature is supported, else false.</returns>
		public bool IsProgrammingProfileFeatureSupported(ProgrammingProfileFeature feature) {
			bool isSupported = false;
			switch (feature) {
				case ProgrammingProfileFeature.VerifyConfiguration:
					// check for the verify configuration array object (0x1020)
					if (Dictionary[VerifyConfigurationObjectIndex]
						as ArrayObject != null) {
						// found it...
						isSupported = true;
					}
					break;
				default:
					break;
			}

			return isSupported;
		}

		private ProgrammingProfileFeatureNotSupportedException
			NewCpFeatureNotSupportedException(string communicationProfileObject) {
			string message = string.Format(
				"{0} object is not supported by node ({1})",
				communicationProfileObject,
				NodeId.ToString("X")
			);

			return new ProgrammingProfileFeatureNotSupportedException(message);
		}

		#endregion

		#region Feature(s) -- Verify Configuration

		/// <summary>
		/// Determines whether the device supports the Verify Configuration
		/// feature of the CiA DS 301 V3.02 programming profile.
		/// </summary>
		/// <value>
		/// True if the device supports the Verify Configuration feature of the
		/// CiA DS 301 v3.02 communication profile; otherwise false.
		/// </value>
		public bool IsVerifyConfigurationSupported {
			get {
				return IsProgrammingProfileFeatureSupported(
					ProgrammingProfileFeature.VerifyConfiguration
				);
			}
		}

		/// <summary>
		/// Reads or Writes the Verify Configuration date and time from the communication profile,
		/// object 1020, sub-indices 1 and 2.
		/// </summary>
		/// <value>
		/// The Verify Configuration date and time from the communication profile,
		/// object 1020, sub-indices 1 and 2.
		/// </value>
		/// <remarks>
		/// Assumes the structure and contents of object 1020 in the communication profile,
		/// and the calculation of the dates in the virtual node.
		/// </remarks>
		public DateTime VerifyConfigurationDateTime {
			get {
				if (!IsVerifyConfigurationSupported) {
					throw NewCpFeatureNotSupportedException("Verify Configuration");
				}

				// Get configuration date
				Sdo readSdo = new Sdo(NodeId, VerifyConfigurationObjectIndex, 1, 4);
				ds301Device.SdoRead(readSdo);
				uint days = BitConverter.ToUInt32(readSdo.Data, 0);

				// Get configuration time
				readSdo.SubIndex = 2;
				ds301Device.SdoRead(readSdo);
				uint ms = BitConverter.ToUInt32(readSdo.Data, 0);

				TimeOfDay time = new TimeOfDay(Convert.ToInt32(ms), Convert.ToInt32(days));
				return time.ToDateTime();
			}
			set {
				if (!IsVerifyConfigurationSupported) {
					throw NewCpFeatureNotSupportedException("Verify Configuration");
				}

				// write configuration date and time as little endian format
				TimeOfDay configTime = new TimeOfDay(value);

				// write configuration date
				Sdo writeSdo = new Sdo(
					NodeId,
					VerifyConfigurationObjectIndex,
					1,
					BitConverter.GetBytes(Convert.ToUInt32(configTime.Days))
				);
				ds301Device.SdoWrite(writeSdo);

				// write configuration time
				writeSdo = new Sdo(
					NodeId,
					VerifyConfigurationObjectIndex,
					2,
					BitConverter.GetBytes(Convert.ToUInt32(configTime.Milliseconds))
				);
				ds301Device.SdoWrite(writeSdo);
			}
		}

		#endregion
	}
}
