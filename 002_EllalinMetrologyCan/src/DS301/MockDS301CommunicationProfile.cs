using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.DS301
{
    internal class MockDS301CommunicationProfile : IDS301CommunicationProfile
    {
        private const uint SaveParameterSignature = 0x65766173;
        private const uint RestoreParameterSignature = 0x64616F6C;

        private IDS301Device ds301Device;
        private DeviceConfiguration deviceConfiguration;

        #region Cached Values

        private IdentityObject identityObject;
        private RecordObject identityObjectRecord = null;

        #endregion

        #region Public Members

        /// <summary>
        /// Gets the dictionary.
        /// </summary>
        /// <value>The dictionary.</value>
        public ObjectDictionary Dictionary
        {
            get
            {
                return this.deviceConfiguration.Dictionary;
            }
        }

        /// <summary>
        /// Gets the node id.
        /// </summary>
        /// <value>The node id.</value>
        public byte NodeId
        {
            get
            {
                if (ds301Device != null)
                {
                    return ds301Device.NodeId;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Initializes the specified ds301 device.
        /// </summary>
        /// <param name="node">The ds301 device.</param>
        public void Initialize(IDS301Device node)
        {
            this.identityObject = IdentityObject.Empty;
            this.ds301Device = node;
            this.deviceConfiguration = node.Configuration;
            this.SetCommunicationObjects();
        }

        #endregion

        #region Private Members

        private void SetCommunicationObjects()
        {
            identityObjectRecord = this.Dictionary.GetRecordObject(PredefinedObjectIndex.Identity);
            if (identityObjectRecord == null)
            {
                string message = string.Format("Object dictionary for node (0x{0}) does not contain identity record.", NodeId.ToString("X"));
                throw new ApplicationException(message);
            }
        }

        private IdentityObject GetIdentityObject()
        {
            if (this.IsIdentitySupported)
            {
                IdentityObjectFeatures featuresSupported = 0;
                uint productCode = 0;
                uint revisionNumber = 0;
                uint serialNumber = 0;

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.Identity, 1, 4);

                // Read vendor id.
                ds301Device.SdoRead(sdo);
                uint vendorId = BitConverter.ToUInt32(sdo.Data, 0);

                if ((identityObjectRecord[2] != null))
                {
                    // Read product code.
                    sdo.SubIndex = 2;
                    ds301Device.SdoRead(sdo);
                    productCode = BitConverter.ToUInt32(sdo.Data, 0);

                    featuresSupported |= IdentityObjectFeatures.ProductCode;
                }

                if ((identityObjectRecord[3] != null))
                {
                    // Read revision number.
                    sdo.SubIndex = 3;
                    ds301Device.SdoRead(sdo);
                    revisionNumber = BitConverter.ToUInt32(sdo.Data, 0);

                    featuresSupported |= IdentityObjectFeatures.RevisionNumber;
                }

                if ((identityObjectRecord[4] != null))
                {
                    // Read serial number.
                    sdo.SubIndex = 4;
                    ds301Device.SdoRead(sdo);
                    serialNumber = BitConverter.ToUInt32(sdo.Data, 0);

                    featuresSupported |= IdentityObjectFeatures.SerialNumber;
                }

                return new IdentityObject(featuresSupported, vendorId, productCode, revisionNumber, serialNumber);
            }
            else
            {
                return null;
            }
        }

        private CommunicationProfileFeatureNotSupportedException NewCommunicationProfileFeatureNotSupportedException(string communicationProfileObject)
        {
            string message = string.Format("{0} object is not supported by node ({1})", communicationProfileObject, NodeId.ToString("X"));
            return new CommunicationProfileFeatureNotSupportedException(message);
        }

        #endregion

        #region IDS301CommunicationProfile Members

        #region Feature Querying Members

        /// <summary>
        /// Determines whether [is communication profile feature supported] [the specified feature].
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns>
        /// 	<c>true</c> if [is communication profile feature supported]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCommunicationProfileFeatureSupported(CommunicationProfileFeature feature)
        {
            bool supported = false;

            if ((feature == CommunicationProfileFeature.None) ||
                (feature == CommunicationProfileFeature.ErrorRegister) ||
                (feature == CommunicationProfileFeature.IdentityObject)
                )
            {
                supported = true;
            }
            else if (feature == CommunicationProfileFeature.PredefinedErrorField)
            {
                if (this.Dictionary[PredefinedObjectIndex.PredefinedErrorField] is ArrayObject)
                {
                    supported = true;
                }
            }
            else if (feature == CommunicationProfileFeature.StoreParameters)
            {
                if (this.Dictionary[PredefinedObjectIndex.StoreParameters] is ArrayObject)
                {
                    supported = true;
                }
            }
            else if (feature == CommunicationProfileFeature.RestoreDefaultParameters)
            {
                if (this.Dictionary[PredefinedObjectIndex.RestoreDefaultParameters] is ArrayObject)
                {
                    supported = true;
                }
            }
            else if (feature == CommunicationProfileFeature.ConsumerHeartbeatTime)
            {
                return false;
            }
            else
            {
                ushort address = 0;

                switch (feature)
                {
                    case CommunicationProfileFeature.ManufacturerStatusRegister: //MSR
                        address = PredefinedObjectIndex.ManufacturerStatusRegister;
                        break;
                    case CommunicationProfileFeature.CobIdSync:
                        address = PredefinedObjectIndex.CobIdSync;
                        break;
                    case CommunicationProfileFeature.CommunicationCyclePeriod:
                        address = PredefinedObjectIndex.CommunicationCyclePeriod;
                        break;
                    case CommunicationProfileFeature.SynchronousWindowLength:
                        address = PredefinedObjectIndex.SynchronousWindowLength;
                        break;
                    case CommunicationProfileFeature.ManufacturerDeviceName:
                        address = PredefinedObjectIndex.ManufacturerDeviceName;
                        break;
                    case CommunicationProfileFeature.ManufacturerHardwareVersion:
                        address = PredefinedObjectIndex.ManufacturerHardwareVersion;
                        break;
                    case CommunicationProfileFeature.ManufacturerSoftwareVersion:
                        address = PredefinedObjectIndex.ManufacturerSoftwareVersion;
                        break;
                    case CommunicationProfileFeature.GuardTime:
                        address = PredefinedObjectIndex.GuardTime;
                        break;
                    case CommunicationProfileFeature.LifetimeFactor:
                        address = PredefinedObjectIndex.LifetimeFactor;
                        break;
                    case CommunicationProfileFeature.CobIdTime:
                        address = PredefinedObjectIndex.CobIdTimestamp;
                        break;
                    case CommunicationProfileFeature.HighResolutionTimestamp:
                        address = PredefinedObjectIndex.HighResolutionTimestamp;
                        break;
                    case CommunicationProfileFeature.CodIdEmergency:
                        address = PredefinedObjectIndex.CobIdEmergency;
                        break;
                    case CommunicationProfileFeature.InhibitTimeEmergency:
                        address = PredefinedObjectIndex.InhibitTimeEmergency;
                        break;
                    case CommunicationProfileFeature.ProducerHeartbeatTime:
                        address = PredefinedObjectIndex.ProducerHeartbeatTime;
                        break;
                }

                if (this.Dictionary[address] is VarObject)
                {
                    supported = true;
                }
            }

            return supported;
        }

        #endregion

        #region Mandatory Object(s)

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public DeviceType DeviceType
        {
            get
            {
                VarObject deviceTypeEntry = this.Dictionary[PredefinedObjectIndex.DeviceType, 0];
                return new DeviceType(DictionaryEntryConverter.ParseUInt32(deviceTypeEntry.ParameterValue));
            }
        }

        #endregion

        #region Optional Object Features

        #region Error Register

        /// <summary>
        /// Gets the error register.
        /// </summary>
        /// <value>
        /// The error register.
        /// </value>
        public EmcyErrorRegister ErrorRegister
        {
            get
            {
                return 0;
            }
        }

        #endregion

        #region Manufacturer Status Register

        /// <summary>
        /// Gets a value indicating whether this instance is manufacturer status register supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is manufacturer status register supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsManufacturerStatusRegisterSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the manufacturer status register.
        /// </summary>
        /// <value>
        /// The manufacturer status register.
        /// </value>
        public uint ManufacturerStatusRegister
        {
            get
            {
                return 0;
            }
        }

        #endregion

        #region Predefined Error Field Object

        /// <summary>
        /// Clears the predefined error field.
        /// </summary>
        public void ClearPredefinedErrorField()
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is predefined error field supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is predefined error field supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsPredefinedErrorFieldSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.PredefinedErrorField);
            }
        }

        /// <summary>
        /// Gets the predefined error field.
        /// </summary>
        public uint[] GetPredefinedErrorField()
        {
            return null;
        }

        #endregion

        #region COB-ID SYNC

        /// <summary>
        /// Gets a value indicating whether [is cob id sync supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is cob id sync supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCobIdSyncSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CobIdSync);
            }
        }

        /// <summary>
        /// Gets the cob id sync.
        /// </summary>
        public uint CobIdSync
        {
            get
            {
                return 0;
            }

            set
            {
            }
        }

        #endregion

        #region Communication Cycle Period

        /// <summary>
        /// Gets a value indicating whether this instance is communication cycle period supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is communication cycle period supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsCommunicationCyclePeriodSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CommunicationCyclePeriod);
            }
        }

        /// <summary>
        /// Gets the communication cycle period.
        /// </summary>
        public uint CommunicationCyclePeriod
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region Synchronous Window Length

        /// <summary>
        /// Gets a value indicating whether [is synchronous window length supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is synchronous window length supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSynchronousWindowLengthSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.SynchronousWindowLength);
            }
        }

        /// <summary>
        /// Gets or sets the Synchronous Window Length.
        /// </summary>
        public uint SynchronousWindowLength
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region Manufacturer Device Name

        /// <summary>
        /// Gets a value indicating whether [is manufacturer device name supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is manufacturer device name supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsManufacturerDeviceNameSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerDeviceName);
            }
        }

        /// <summary>
        /// Gets the manufacturer device name.
        /// </summary>
        /// <value>
        /// The manufacturer device name.
        /// </value>
        public string ManufacturerDeviceName
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Manufacturer Hardware Version

        /// <summary>
        /// Gets a value indicating whether [is manufacturer hardware version supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is manufacturer hardware version supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsManufacturerHardwareVersionSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerHardwareVersion);
            }
        }

        /// <summary>
        /// Gets the manufacturer hardware version.
        /// </summary>
        /// <value>
        /// The manufacturer hardware version.
        /// </value>
        public string ManufacturerHardwareVersion
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Manufacturer Software Version

        /// <summary>
        /// Gets a value indicating whether [is manufacturer software version supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is manufacturer software version supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsManufacturerSoftwareVersionSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerSoftwareVersion);
            }
        }

        /// <summary>
        /// Gets the manufacturer software version.
        /// </summary>
        /// <value>
        /// The manufacturer software version.
        /// </value>
        public string ManufacturerSoftwareVersion
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Guard Time

        /// <summary>
        /// Gets a value indicating whether [is guard time supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is guard time supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsGuardTimeSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.GuardTime);
            }
        }

        /// <summary>
        /// Gets or sets the guard time.
        /// </summary>
        public ushort GuardTime
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region Lifetime Factor

        /// <summary>
        /// Gets a value indicating whether [is lifetime factor supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is lifetime factor supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLifetimeFactorSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.LifetimeFactor);
            }
        }

        /// <summary>
        /// Gets or sets the lifetime factor.
        /// </summary>
        public byte LifetimeFactor
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region Store Parameter

        /// <summary>
        /// Gets a value indicating whether [is store parameters supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is store parameters supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsStoreParametersSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.StoreParameters);
            }
        }

        /// <summary>
        /// Determines whether [is store manufacturer parameters supported] [the specified sub index].
        /// </summary>
        /// <param name="subIndex">Index of the sub.</param>
        /// <returns>
        /// 	<c>true</c> if [is store manufacturer parameters supported] [the specified sub index]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSaveManParameterSupported(byte subIndex)
        {
            return false;
        }

        /// <summary>
        /// Determines whether [is store parameter supported] [the specified type].
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// 	<c>true</c> if [is store parameter supported] [the specified type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSaveParameterSupported(StoreParameterType type)
        {
            return false;
        }

        /// <summary>
        /// Gets the store parameters.
        /// </summary>
        /// <param name="type">The type.</param>
        public StoreParameter GetSaveParameters(StoreParameterType type)
        {
            return default(StoreParameter);
        }

        /// <summary>
        /// Gets the store man parameters.
        /// </summary>
        /// <param name="subIndex">Index of the sub.</param>
        public StoreParameter GetSaveManParameters(byte subIndex)
        {
            return default(StoreParameter);
        }

        /// <summary>
        /// Stores the parameters.
        /// </summary>
        /// <param name="type">The type.</param>
        public void StoreParameters(StoreParameterType type)
        {
        }

        /// <summary>
        /// Stores the manufacturer parameters.
        /// </summary>
        /// <param name="subIndex">Index of the sub.</param>
        public void StoreManParameters(byte subIndex)
        {
        }

        #endregion

        #region Restore Parameter

        /// <summary>
        /// Gets a value indicating whether [is restore default parameters supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is restore default parameters supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsRestoreDefaultParametersSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether [is restore manufacturer parameters supported] [the specified sub index].
        /// </summary>
        /// <param name="subIndex">Index of the sub.</param>
        /// <returns>
        /// 	<c>true</c> if [is restore manufacturer parameters supported] [the specified sub index]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRestoreManParameterSupported(byte subIndex)
        {
            return false;
        }

        /// <summary>
        /// Determines whether [is restore parameter supported] [the specified type].
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// 	<c>true</c> if [is restore parameter supported] [the specified type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRestoreParameterSupported(StoreParameterType type)
        {
            return false;
        }

        /// <summary>
        /// Gets the restore parameters.
        /// </summary>
        /// <param name="type">The type.</param>
        public RestoreParameter GetRestoreParameters(StoreParameterType type)
        {
            return default(RestoreParameter);
        }

        /// <summary>
        /// Gets the restore man parameters.
        /// </summary>
        /// <param name="subIndex">Index of the sub.</param>
        public RestoreParameter GetRestoreManParameters(byte subIndex)
        {
            return default(RestoreParameter);
        }

        /// <summary>
        /// Restores the parameters.
        /// </summary>
        /// <param name="type">The type.</param>
        public void RestoreParameters(StoreParameterType type)
        {
        }

        /// <summary>
        /// Restores the manufacturer parameters.
        /// </summary>
        /// <param name="subIndex">Index of the sub.</param>
        public void RestoreManParameters(byte subIndex)
        {
        }

        #endregion

        #region Cobid Timestamp

        /// <summary>
        /// Gets a value indicating whether [is cobid timestamp supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is cobid timestamp supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCobIdTimestampSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CobIdTime);
            }
        }

        /// <summary>
        /// Gets the cobid timestamp.
        /// </summary>
        public uint CobIdTimestamp
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region High Resolution Timestamp

        /// <summary>
        /// Gets a value indicating whether [is high resolution timestamp supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is high resolution timestamp supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsHighResolutionTimestampSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.HighResolutionTimestamp);
            }
        }

        /// <summary>
        /// Gets the high resolution timestamp.
        /// </summary>
        public uint HighResolutionTimestamp
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region CobId Emergency

        /// <summary>
        /// Gets a value indicating whether [is cob id emergency supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is cob id emergency supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCobIdEmcySupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CodIdEmergency);
            }
        }

        /// <summary>
        /// Gets the cobid emcy.
        /// </summary>
        public uint CobIdEmcy
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region Inhibit Time Emergency

        /// <summary>
        /// Gets a value indicating whether [is inhibit time emergency supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is inhibit time emergency supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsInhibitTimeEmcySupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.InhibitTimeEmergency);
            }
        }

        /// <summary>
        /// Gets or sets the inhibit time emcy.
        /// </summary>
        public ushort InhibitTimeEmcy
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region Producer Heartbeat Time

        /// <summary>
        /// Gets a value indicating whether [is producer heartbeat time supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is producer heartbeat time supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsProducerHeartbeatTimeSupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ProducerHeartbeatTime);
            }
        }

        /// <summary>
        /// Gets or sets the producer heartbeat time.
        /// </summary>
        public ushort ProducerHeartbeatTime
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region Identity Object

        /// <summary>
        /// Gets a value indicating whether [is identity supported].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is identity supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsIdentitySupported
        {
            get
            {
                return this.IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.IdentityObject);
            }
        }

        /// <summary>
        /// Gets the identity.
        /// </summary>
        /// <value>
        /// The identity.
        /// </value>
        public IdentityObject Identity
        {
            get
            {
                if (!this.IsIdentitySupported)
                {
                    throw this.NewCommunicationProfileFeatureNotSupportedException("Identity Object");
                }

                IdentityObject identity;

                if (this.identityObject.IsEmpty)
                {
                    identity = this.GetIdentityObject();
                    this.identityObject = identity;
                }
                else
                {
                    identity = this.identityObject;
                }

                return identity;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
