/*
 * Reads and writes the DS301 communication profile objects of one node by combining two sources:
 * the locally configured object dictionary decides whether an object is supported, and SDO
 * transfers through the owning device carry the actual values. Initialize must run first, because
 * it stores the device and its configuration, resets the cached identity, and looks up the array
 * and record objects that the later support checks consult. Most accessors follow one path: check
 * support, build an Sdo for the object's index and sub-index with a byte size that matches its
 * type, transfer it, then convert the bytes with BitConverter. Scalar getters and setters throw a
 * not-supported exception when the object is absent, while the store and restore methods return a
 * zero value or do nothing instead. The identity object is read over the bus once and then served
 * from a cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// DS301 object dictionary Communicaiton Profile Area object dictionary accessor.
    /// </summary>
    /// <remarks>This class has no synchronization code.  The underlying
    /// <see cref="VirtualDS301Device">virtual device</see> manages serialization.</remarks>
    internal class VirtualDS301CommunicationProfile : IDS301CommunicationProfile
    {
        /// <summary>
        /// Signature written to a store-parameters sub-index to request a save;
        /// BitConverter.GetBytes produces its four bytes in the host's byte order before it is
        /// sent.
        /// </summary>
        private const UInt32 SaveParameterSignature = 0x65766173; // "save";
        /// <summary>
        /// Signature written to a restore-default-parameters sub-index to request a restore, sent
        /// as four bytes in the same way as the save signature.
        /// </summary>
        private const UInt32 RestoreParameterSignature = 0x64616F6C; // "load";

        /// <summary>
        /// Carries every SDO read and write and supplies the node id; while it is null, NodeId
        /// reports 0.
        /// </summary>
        private IDS301Device ds301Device;
        /// <summary>
        /// Source of Dictionary, and therefore of every support decision made in this class.
        /// </summary>
        private DeviceConfiguration deviceConfiguration;

        /// <summary>
        /// Cached identity; IdentityObject.Empty means it has not been read yet, and the Identity
        /// getter replaces it after the first successful read.
        /// </summary>
        private IdentityObject identityObject;

        /// <summary>
        /// The four array fields are looked up once in SetCommunicationObjects; a null value means
        /// the dictionary lacks that object, and the matching feature is then reported as
        /// unsupported.
        /// </summary>
        private ArrayObject predefinedErrorFieldArray;
        private ArrayObject storeParametersArray;
        private ArrayObject restoreDefaultParametersArray;
        private ArrayObject consumerHeartbeatTimeArray;
        /// <summary>
        /// Never null after Initialize, because SetCommunicationObjects throws otherwise;
        /// GetIdentityObject checks its sub-entries 2 to 4 to decide which optional identity fields
        /// to read.
        /// </summary>
        private RecordObject identityObjectRecord;

        /// <summary>
        /// Delegates to the configuration stored by Initialize, so it is usable only after
        /// Initialize has run.
        /// </summary>
        public ObjectDictionary Dictionary
        {
            get { return deviceConfiguration.Dictionary; }
        }

        public Byte NodeId
        {
            get
            {
                // The guard lets NodeId be used in error messages even before a device is
                // attached.
                if (ds301Device != null)
                {
                    return ds301Device.NodeId;
                }
                return 0;
            }
        }

        /// <summary>
        /// The order matters: the device must be stored before SetCommunicationObjects, whose error
        /// message reads NodeId from it. Resetting the identity to Empty makes a re-initialized
        /// instance read the identity again from the new node instead of reusing the old one.
        /// </summary>
        public void Initialize(IDS301Device node)
        {
            this.identityObject = IdentityObject.Empty;
            this.ds301Device = node;
            this.deviceConfiguration = node.Configuration;
            SetCommunicationObjects();
        }

        /// <summary>
        /// Caches the optional array objects and the mandatory identity record from the dictionary,
        /// so that support checks need no dictionary lookup for these objects.
        /// </summary>
        private void SetCommunicationObjects()
        {
            predefinedErrorFieldArray = Dictionary.GetArrayObject(PredefinedObjectIndex.PredefinedErrorField);
            storeParametersArray = Dictionary.GetArrayObject(PredefinedObjectIndex.StoreParameters);
            restoreDefaultParametersArray = Dictionary.GetArrayObject(PredefinedObjectIndex.RestoreDefaultParameters);
            consumerHeartbeatTimeArray = Dictionary.GetArrayObject(PredefinedObjectIndex.ConsumerHeartbeatTime);
            identityObjectRecord = Dictionary.GetRecordObject(PredefinedObjectIndex.Identity);
            
            // Only the identity record is required; any of the four arrays may be null without
            // error.
            if (identityObjectRecord == null)
            {
                // The node id is formatted in hex without padding, so node 10 appears as 0xA.
                var error = String.Format("Object dictionary for node (0x{0}) does not contain identity record.",
                                          this.NodeId.ToString("X"));
                throw new ApplicationException(error);
            }
        }

        /// <summary>
        /// Get integral identify object from the device object dictionary.
        /// </summary>
        /// <exception cref="SdoException">
        /// Exception thrown by underlying Sdo object if an error occurs.
        /// </exception>
        private IdentityObject GetIdentityObject()
        {
            // IsIdentitySupported is true for every node, because the support check treats the
            // identity object as always present, so the branch below is always taken.
            IdentityObject identity = null;

            if(IsIdentitySupported)
            {
                var flags = (IdentityObjectFeatures) 0;
                var vendorId = (UInt32) 0;
                var productCode = (UInt32) 0;
                var revisionNumber = (UInt32) 0;
                var serialNumber = (UInt32) 0;

                // A single Sdo with a four-byte buffer is reused for every sub-index. Sub-index 1,
                // the vendor id, is read unconditionally as mandatory.
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.Identity, 1, 4);

                ds301Device.SdoRead(sdo);
                vendorId = BitConverter.ToUInt32(sdo.Data, 0);

                // A null sub-entry means the dictionary does not define that field. The field then
                // stays 0 and its flag stays clear, so callers can tell an absent field from a
                // real zero. For example, a record with sub-entries 1 and 4 yields only the
                // SerialNumber flag, with the product code and revision both 0.
                if (identityObjectRecord[2] != null)
                {
                    sdo.SubIndex = 2;
                    ds301Device.SdoRead(sdo);
                    productCode = BitConverter.ToUInt32(sdo.Data, 0);
                    flags |= IdentityObjectFeatures.ProductCode;
                }

                if (identityObjectRecord[3] != null)
                {
                    sdo.SubIndex = 3;
                    ds301Device.SdoRead(sdo);
                    revisionNumber = BitConverter.ToUInt32(sdo.Data, 0);
                    flags |= IdentityObjectFeatures.RevisionNumber;
                }

                if (identityObjectRecord[4] != null)
                {
                    sdo.SubIndex = 4;
                    ds301Device.SdoRead(sdo);
                    serialNumber = BitConverter.ToUInt32(sdo.Data, 0);
                    flags |= IdentityObjectFeatures.SerialNumber;
                }

                identity = new IdentityObject(flags, vendorId, productCode, revisionNumber, serialNumber);
            }

            return identity;
        }

        /// <summary>
        /// The exception is returned rather than thrown, so each caller writes throw at the point
        /// of failure; the message names the object and the node id in hex.
        /// </summary>
        private CommunicationProfileFeatureNotSupportedException NewCommunicationProfileFeatureNotSupportedException(string communicationProfileObject)
        {
            var format = "{0} object is not supported by node ({1})";
            var error = String.Format(format, communicationProfileObject, this.NodeId.ToString("X"));
            return new CommunicationProfileFeatureNotSupportedException(error);
        }

        /// <summary>
        /// Support is decided in three tiers. None, ErrorRegister and IdentityObject are always
        /// supported. The four array-backed features depend on whether their cached array is
        /// non-null. Every other feature is mapped to its dictionary index and counts as supported
        /// only if that entry is a VarObject. No bus traffic is involved.
        /// </summary>
        public bool IsCommunicationProfileFeatureSupported(CommunicationProfileFeature feature)
        {
            var result = false;

            if (feature == CommunicationProfileFeature.None ||
                feature == CommunicationProfileFeature.ErrorRegister ||
                feature == CommunicationProfileFeature.IdentityObject)
            {
                result = true;
            }
            else if (feature == CommunicationProfileFeature.PredefinedErrorField)
            {
                if (predefinedErrorFieldArray != null) 
                {
                    result = true;
                }
            }
            else if (feature == CommunicationProfileFeature.StoreParameters)
            {
                if (storeParametersArray != null)
                {
                    result = true;
                }
            }
            else if (feature == CommunicationProfileFeature.RestoreDefaultParameters)
            {
                if (restoreDefaultParametersArray != null)
                {
                    result = true;
                }
            }
            else if (feature == CommunicationProfileFeature.ConsumerHeartbeatTime)
            {
                if (consumerHeartbeatTimeArray != null)
                {
                    result = true;
                }
            }
            else
            {
                // A feature that matches no case below keeps index 0, and the lookup is then made
                // for that index.
                UInt16 index = 0;

                switch (feature)
                {
                    case CommunicationProfileFeature.ManufacturerStatusRegister:
                        index = PredefinedObjectIndex.ManufacturerStatusRegister;
                        break;

                    case CommunicationProfileFeature.CobIdSync:
                        index = PredefinedObjectIndex.CobIdSync;
                        break;

                    case CommunicationProfileFeature.CommunicationCyclePeriod:
                        index = PredefinedObjectIndex.CommunicationCyclePeriod;
                        break;

                    case CommunicationProfileFeature.SynchronousWindowLength:
                        index = PredefinedObjectIndex.SynchronousWindowLength;
                        break;

                    case CommunicationProfileFeature.ManufacturerDeviceName:
                        index = PredefinedObjectIndex.ManufacturerDeviceName;
                        break;

                    case CommunicationProfileFeature.ManufacturerHardwareVersion:
                        index = PredefinedObjectIndex.ManufacturerHardwareVersion;
                        break;

                    case CommunicationProfileFeature.ManufacturerSoftwareVersion:
                        index = PredefinedObjectIndex.ManufacturerSoftwareVersion;
                        break;

                    case CommunicationProfileFeature.GuardTime:
                        index = PredefinedObjectIndex.GuardTime;
                        break;

                    case CommunicationProfileFeature.LifetimeFactor:
                        index = PredefinedObjectIndex.LifetimeFactor;
                        break;

                    case CommunicationProfileFeature.CobIdTime:
                        index = PredefinedObjectIndex.CobIdTimestamp;
                        break;

                    case CommunicationProfileFeature.HighResolutionTimestamp:
                        index = PredefinedObjectIndex.HighResolutionTimestamp;
                        break;

                    case CommunicationProfileFeature.CodIdEmergency:
                        index = PredefinedObjectIndex.CobIdEmergency;
                        break;

                    case CommunicationProfileFeature.InhibitTimeEmergency:
                        index = PredefinedObjectIndex.InhibitTimeEmergency;
                        break;

                    case CommunicationProfileFeature.ProducerHeartbeatTime:
                        index = PredefinedObjectIndex.ProducerHeartbeatTime;
                        break;
                }

                // An entry that exists but is not a VarObject, such as an array or a record, gives
                // false, and a null lookup result also gives false.
                if (Dictionary[index] is VarObject)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Taken from the configured dictionary's ParameterValue at sub-index 0 rather than read
        /// from the node, so it reflects the configuration, not the live device.
        /// </summary>
        public DeviceType DeviceType
        {
            get
            {
                var obj = Dictionary[PredefinedObjectIndex.DeviceType, 0];
                return new DeviceType(DictionaryEntryConverter.ParseUInt32(obj.ParameterValue));
            }
        }

        /// <summary>
        /// Read over SDO as a single byte with no support check, matching the support method's
        /// treatment of the error register as always present.
        /// </summary>
        public EmcyErrorRegister ErrorRegister
        {
            get 
            {
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.ErrorRegister, 0, 1);
                ds301Device.SdoRead(sdo);
                return (EmcyErrorRegister) sdo.Data[0];
            }
        }

        public bool IsManufacturerStatusRegisterSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerStatusRegister); }
        }

        public UInt32 ManufacturerStatusRegister
        {
            get 
            {
                // The support check uses only the local dictionary, so a missing object throws
                // here before any SDO is sent; the other scalar accessors below follow the same
                // pattern.
                if (!IsManufacturerStatusRegisterSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Manufacturer Status Register");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.ManufacturerStatusRegister, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
        }

        /// <summary>
        /// Writing 0 to sub-index 0, the entry count, clears the field. Unlike
        /// GetPredefinedErrorField, this method silently does nothing when the object is
        /// unsupported.
        /// </summary>
        public void ClearPredefinedErrorField()
        {
            if (IsPredefinedErrorFieldSupported)
            {
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.PredefinedErrorField, 0, 1);
                sdo.Data[0] = 0;
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsPredefinedErrorFieldSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.PredefinedErrorField); }
        }

        /// <summary>
        /// First reads sub-index 0 as one byte to get the entry count, then reads each entry in
        /// turn. For example, a count of 3 causes reads of sub-indexes 1, 2 and 3 into values[0] to
        /// values[2]. A count of 0 returns an empty array after a single transfer.
        /// </summary>
        public UInt32[] GetPredefinedErrorField()
        {
            if (!IsPredefinedErrorFieldSupported)
            {
                throw NewCommunicationProfileFeatureNotSupportedException("Pre-Defined Error Field");
            }

            var sdo = new Sdo(NodeId, PredefinedObjectIndex.PredefinedErrorField, 0, 1);
            ds301Device.SdoRead(sdo);
            var size = sdo.Data[0];
            var values = new UInt32[size];

            // The buffer grows from one byte to four after the count is read, because every entry
            // is a 32-bit value.
            sdo.BufferSize = 4;
            // The count is a byte, so at most 255 entries are read.
            for (UInt32 i = 1; i <= size; i++)
            {
                sdo.SubIndex = i;
                ds301Device.SdoRead(sdo);
                values[i - 1] = BitConverter.ToUInt32(sdo.Data, 0);
            }

            return values;
        }

        public bool IsCobIdSyncSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CobIdSync); }
        }

        public UInt32 CobIdSync
        {
            get 
            {
                if (!IsCobIdSyncSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("COB-ID SYNC");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdSync, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            
            set
            {
                if (!IsCobIdSyncSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("COB-ID SYNC");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdSync, 0, 4);
                // The setter replaces Data with the four bytes from GetBytes rather than filling
                // the buffer the constructor created; the other setters do the same at their own
                // widths.
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsCommunicationCyclePeriodSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CommunicationCyclePeriod); }
        }

        public UInt32 CommunicationCyclePeriod
        {
            get 
            {
                if (!IsCommunicationCyclePeriodSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Communication Cycle Period");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.CommunicationCyclePeriod, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }

            set 
            {
                if (!IsCommunicationCyclePeriodSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Communication Cycle Period");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.CommunicationCyclePeriod, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsSynchronousWindowLengthSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.SynchronousWindowLength); }
        }

        public UInt32 SynchronousWindowLength
        {
            get 
            {
                if (!IsSynchronousWindowLengthSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Synchronous Window Length");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.SynchronousWindowLength, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }

            set 
            {
                if (!IsSynchronousWindowLengthSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Synchronous Window Length");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.SynchronousWindowLength, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsManufacturerDeviceNameSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerDeviceName); }
        }

        public String ManufacturerDeviceName
        {
            get 
            {
                if (!IsManufacturerDeviceNameSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Manufacturer Device Name");
                }

                // The buffer is sized for the largest visible string the converter allows.
                // Result.Size gives the number of bytes the node actually returned, so only those
                // bytes are decoded as ASCII.
                var size = DictionaryEntryConverter.SizeInBytes(DictionaryEntryDataType.VisibleString);
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.ManufacturerDeviceName, 0, size);
                ds301Device.SdoRead(sdo);
                var name = Encoding.ASCII.GetString(sdo.Data, 0, sdo.Result.Size);
                // Trailing NUL padding is removed first, then whitespace at both ends; for
                // example, "ABC \0\0" becomes "ABC " and then "ABC".
                return name.TrimEnd(new char[] { '\0' }).Trim();
            }
        }

        public bool IsManufacturerHardwareVersionSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerHardwareVersion); }
        }

        public String ManufacturerHardwareVersion
        {
            get 
            {
                if (!IsManufacturerHardwareVersionSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Manufacturer Hardware Name");
                }

                var size = DictionaryEntryConverter.SizeInBytes(DictionaryEntryDataType.VisibleString);
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.ManufacturerHardwareVersion, 0, size);
                ds301Device.SdoRead(sdo);
                // Decoded and trimmed in the same way as ManufacturerDeviceName.
                string name = Encoding.ASCII.GetString(sdo.Data, 0, sdo.Result.Size);
                return name.TrimEnd(new char[] { '\0' }).Trim();
            }
        }

        public bool IsManufacturerSoftwareVersionSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerSoftwareVersion); }
        }

        public String ManufacturerSoftwareVersion
        {
            get 
            {
                if (!IsManufacturerSoftwareVersionSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Manufacturer Software Name");
                }
            
                var size = DictionaryEntryConverter.SizeInBytes(DictionaryEntryDataType.VisibleString);
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.ManufacturerSoftwareVersion, 0, size);
                ds301Device.SdoRead(sdo);
                // Decoded and trimmed in the same way as ManufacturerDeviceName.
                var name = Encoding.ASCII.GetString(sdo.Data, 0, sdo.Result.Size);
                return name.TrimEnd(new char[] { '\0' }).Trim();
            }
        }

        public bool IsGuardTimeSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.GuardTime); }
        }

        public UInt16 GuardTime
        {
            get 
            {
                if (!IsGuardTimeSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Guard Time");
                }

                // Guard time is a two-byte value, so both the buffer and the conversion use
                // UInt16.
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.GuardTime, 0, 2);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt16(sdo.Data, 0);
            }

            set
            {
                if (!IsGuardTimeSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Guard Time");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.GuardTime, 0, 2);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsLifetimeFactorSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.LifetimeFactor); }
        }

        public Byte LifetimeFactor
        {
            get 
            {
                if (!IsLifetimeFactorSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Life Time");
                }

                // Lifetime factor is a single byte, taken directly from Data[0] without
                // BitConverter.
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.LifetimeFactor, 0, 1);
                ds301Device.SdoRead(sdo);
                return sdo.Data[0];
            }

            set 
            {
                if (!IsLifetimeFactorSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Life Time");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.LifetimeFactor, 0, 1);
                // Sets only the first byte of Data instead of replacing the array as the wider
                // setters do.
                sdo.Data[0] = value;
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsStoreParametersSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.StoreParameters); }
        }

        /// <summary>
        /// The range check runs first and throws ArgumentException for any sub-index outside the
        /// manufacturer-specific range, even on a node without store parameters. Within range, the
        /// result is true only when the array exists and defines that sub-index.
        /// </summary>
        public bool IsSaveManParameterSupported(Byte subIndex)
        {
            if (subIndex < DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Min ||
                subIndex > DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Max)
            {
                throw new ArgumentException("VirtualDS301Device.IsSaveManParameterSupported invalid sub index", "subIndex");
            }

            if (IsStoreParametersSupported && storeParametersArray[subIndex] != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The enum value cast to byte is used directly as the sub-index, with no range check; a
        /// missing record gives false.
        /// </summary>
        public bool IsSaveParameterSupported(StoreParameterType type)
        {
            if(IsStoreParametersSupported)
            {
                var sub = storeParametersArray.GetRecord((byte) type);
                if (sub != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get state of store "all" parameters option.
        /// Default value is zero.
        /// </summary>
        /// <returns>
        /// Save All Parameters option settings for the device.
        /// </returns>
        public StoreParameter GetSaveParameters(StoreParameterType type)
        {
            // When the object or sub-index is unsupported, a StoreParameter built from 0 is
            // returned instead of an exception.
            var value = new StoreParameter(0);

            // IsSaveParameterSupported repeats the array check, so the first condition only
            // short-circuits earlier.
            if (IsStoreParametersSupported && 
                IsSaveParameterSupported(type))
            {
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.StoreParameters, (Byte)type, 4);
                ds301Device.SdoRead(sdo);
                value = new StoreParameter(BitConverter.ToUInt32(sdo.Data, 0));
            }
            return value;
        }

        /// <summary>
        /// Get state of store parameter option for for device specific parameters.
        /// The default value is zero.
        /// </summary>
        /// <returns>
        /// For device specific parameters Save Parameters option setting for the device.
        /// </returns>
        public StoreParameter GetSaveManParameters(Byte subIndex)
        {
            var value = new StoreParameter(0);

            // Validation comes before the support check, so an out-of-range sub-index always
            // throws, while an in-range but unsupported one yields the zero default.
            if (subIndex < DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Min ||
                subIndex > DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Max)
            {
                throw new ArgumentException("VirtualDS301Device.GetSaveManParameters invalid sub index", "subIndex");
            }

            if (IsStoreParametersSupported &&
                IsSaveManParameterSupported(subIndex))
            {
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.StoreParameters, subIndex, 4);
                ds301Device.SdoRead(sdo);
                value = new StoreParameter(BitConverter.ToUInt32(sdo.Data, 0));
            }
            return value;
        }

        /// <summary>
        /// Store all parameters or a group of parameters.
        /// This assumes that the system will silently fail on a save group write if
        /// that group is either unknown or not supported.
        /// </summary>
        public void StoreParameters(StoreParameterType type)
        {
            // Does nothing when the object or group is unsupported, so callers get no sign that
            // nothing was saved.
            if (IsStoreParametersSupported &&
                IsSaveParameterSupported(type))
            {
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.StoreParameters, (Byte)type, 4);
                // The save request is the signature written to the chosen sub-index, not a flag or
                // a value read back.
                sdo.Data = BitConverter.GetBytes(SaveParameterSignature);
                ds301Device.SdoWrite(sdo);
            }
        }

        /// <summary>
        /// Store all parameters or a group of parameters.
        /// This assumes that the system will silently fail on a save group write if
        /// that group is either unknown or not supported.
        /// </summary>
        public void StoreManParameters(Byte subIndex)
        {
            // Same range rule as IsSaveManParameterSupported; out-of-range sub-indexes throw
            // before anything else happens.
            if (subIndex < DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Min ||
                subIndex > DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Max)
            {
                throw new ArgumentException("VirtualDS301Device.StoreManParameters invalid sub index", "subIndex");
            }

            if (IsStoreParametersSupported &&
                IsSaveManParameterSupported(subIndex))
            {
                // Writes the save signature to the manufacturer-specific sub-index, only after
                // both the range and support checks have passed.
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.StoreParameters, subIndex, 4);
                sdo.Data = BitConverter.GetBytes(SaveParameterSignature);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsRestoreDefaultParametersSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.RestoreDefaultParameters); }
        }

        /// <summary>
        /// Mirrors IsSaveParameterSupported against the restore array, using the enum value as the
        /// sub-index.
        /// </summary>
        public bool IsRestoreParameterSupported(StoreParameterType type)
        {
            if (IsRestoreDefaultParametersSupported)
            {
                var sub = restoreDefaultParametersArray.GetRecord((byte)type);
                if (sub != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors IsSaveManParameterSupported: out-of-range sub-indexes throw, and in-range ones
        /// are supported only if the restore array defines them.
        /// </summary>
        public bool IsRestoreManParameterSupported(Byte subIndex)
        {
            if (subIndex < DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Min ||
                subIndex > DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Max)
            {
                throw new ArgumentException("VirtualDS301Device.IsRestoreManParameterSupported invalid sub index", "subIndex");
            }

            if (IsRestoreDefaultParametersSupported && restoreDefaultParametersArray[subIndex] != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get state of restore all parameters option.
        /// The default value is zero.
        /// </summary>
        /// <returns>
        /// Restore All Parameters option setting for the device.
        /// </returns>
        public RestoreParameter GetRestoreParameters(StoreParameterType type)
        {
            // Returns a RestoreParameter built from 0 when the object or sub-index is unsupported.
            var value = new RestoreParameter(0);

            if (IsRestoreDefaultParametersSupported &&
                IsRestoreParameterSupported(type))
            {
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.RestoreDefaultParameters, (Byte)type, 4);
                ds301Device.SdoRead(sdo);
                value = new RestoreParameter(BitConverter.ToUInt32(sdo.Data, 0));
            }
            return value;
        }

        /// <summary>
        /// Get state of restore parameter option for for device specific parameters.
        /// The default value is zero.
        /// </summary>
        /// <returns>
        /// For device specific parameters Restore Parameters option setting for the device.
        /// </returns>
        public RestoreParameter GetRestoreManParameters(Byte subIndex)
        {
            var value = new RestoreParameter(0);

            // The range check comes first, so an invalid sub-index throws even when restore is
            // unsupported.
            if (subIndex < DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Min ||
                subIndex > DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Max)
            {
                throw new ArgumentException("VirtualDS301Device.GetRestoreManParameters invalid sub index", "subIndex");
            }

            if (IsRestoreDefaultParametersSupported &&
                IsRestoreManParameterSupported(subIndex))
            {
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.RestoreDefaultParameters, subIndex, 4);
                ds301Device.SdoRead(sdo);
                value = new RestoreParameter(BitConverter.ToUInt32(sdo.Data, 0));
            }
            return value;
        }

        /// <summary>
        /// DS301 CiA 7.1.3.3 indicates that this is a restore all. If a
        /// device doesn't support it, the write will fail.
        /// This requirement has been changed to use indices based on whether
        /// a device restores all parameters or groups of parameters.
        /// </summary>
        public void RestoreParameters(StoreParameterType type)
        {
            // Silently skips the write when the group is not defined in the dictionary.
            if (IsRestoreDefaultParametersSupported &&
                IsRestoreParameterSupported(type))
            {
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.RestoreDefaultParameters, (Byte)type, 4);
                // The restore request is the restore signature written to the sub-index named by
                // the enum value.
                sdo.Data = BitConverter.GetBytes(RestoreParameterSignature);
                ds301Device.SdoWrite(sdo);
            }
        }

        /// <summary>
        /// Restore all parameters or a group of parameters.
        /// This assumes that the system will silently fail on a save group write if
        /// that group is either unknown or not supported.
        /// </summary>
        public void RestoreManParameters(Byte subIndex)
        {
            // Invalid sub-indexes throw here; valid but unsupported ones fall through to a silent
            // no-op.
            if (subIndex < DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Min ||
                subIndex > DS301ParameterNumber.CompletelyManufacturerSpecificFunction.Max)
            {
                throw new ArgumentException("VirtualDS301Device.RestoreManParameters invalid sub index", "subIndex");
            }
            
            if (IsRestoreDefaultParametersSupported &&
                IsRestoreManParameterSupported(subIndex))
            {
                // Writes the restore signature to the manufacturer-specific sub-index after both
                // checks have passed.
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.RestoreDefaultParameters, subIndex, 4);
                sdo.Data = BitConverter.GetBytes(RestoreParameterSignature);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsCobIdTimestampSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CobIdTime); }
        }

        public UInt32 CobIdTimestamp
        {
            get
            {
                if (!IsCobIdTimestampSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("COB-ID Time");
                }

                // The COB-ID is read and written as four bytes, in the same way as CobIdSync.
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdTimestamp, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            set
            {
                if (!IsCobIdTimestampSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("COB-ID Time");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdTimestamp, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsHighResolutionTimestampSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.HighResolutionTimestamp); }
        }

        public UInt32 HighResolutionTimestamp
        {
            get
            {
                if (!IsHighResolutionTimestampSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("High Resolution Time Stamp");
                }
                // NOTE: because this value rolls over often we can't check the sub index to assert supported.

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.HighResolutionTimestamp, 0, 4);
                // Support comes only from the dictionary entry being a VarObject; the value read
                // here is not used to decide support.
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            set
            {
                if (!IsHighResolutionTimestampSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("High Resolution Time Stamp");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.HighResolutionTimestamp, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsCobIdEmcySupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CodIdEmergency); }
        }

        public UInt32 CobIdEmcy
        {
            get 
            {
                if (!IsCobIdEmcySupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("COB_ID EMCY");
                }

                // The emergency COB-ID uses the same four-byte read and write as the other COB-ID
                // objects.
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdEmergency, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }

            set 
            {
                if (!IsCobIdEmcySupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("COB_ID EMCY");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdEmergency, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsInhibitTimeEmcySupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.InhibitTimeEmergency); }
        }

        public UInt16 InhibitTimeEmcy
        {
            get 
            {
                if (!IsInhibitTimeEmcySupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Inhibit Time Emergency");
                }

                // Inhibit time is a two-byte value and is converted as UInt16.
                var sdo = new Sdo(NodeId, PredefinedObjectIndex.InhibitTimeEmergency, 0, 2);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt16(sdo.Data, 0);
            }

            set 
            {
                if (!IsInhibitTimeEmcySupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Inhibit Time Emergency");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.InhibitTimeEmergency, 0, 2);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsProducerHeartbeatTimeSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ProducerHeartbeatTime); }
        }

        public UInt16 ProducerHeartbeatTime
        {
            get 
            {
                if (!IsProducerHeartbeatTimeSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Producer Heartbeat Time");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.ProducerHeartbeatTime, 0, 2);
                // Only one retry is made: the first SdoException is swallowed, the thread pauses
                // for 250 ms, and the read is repeated once.
                try
                {
                    ds301Device.SdoRead(sdo);
                }
                catch (SdoException)
                {
                    // Workaround for devices that return bad SDO responses for the
                    // Consumer/Producer Heartbeat time configuration objects (regression case 300).
                    System.Threading.Thread.Sleep(250);
                    // If the retry also fails, its SdoException propagates to the caller. The
                    // setter below has no retry.
                    ds301Device.SdoRead(sdo);
                }
                return BitConverter.ToUInt16(sdo.Data, 0);
            }
            set
            {
                if (!IsProducerHeartbeatTimeSupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Producer Heartbeat Time");
                }

                var sdo = new Sdo(NodeId, PredefinedObjectIndex.ProducerHeartbeatTime, 0, 2);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsIdentitySupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.IdentityObject); }
        }

        /// <summary>
        /// Throws when identity is unsupported; otherwise returns the cached identity, reading it
        /// over SDO on first use.
        /// </summary>
        public IdentityObject Identity
        {
            get
            {
                if (!IsIdentitySupported)
                {
                    throw NewCommunicationProfileFeatureNotSupportedException("Identity");
                }

                // Vendor ID (sub index 1) is mandatory but product code (2), revision number (3) and serial number (4) are not.
                // This infers that if the identity object is supported the the vendor ID (sub index 1) is also supported.

                IdentityObject value;
                // The cache is filled only while it is Empty, so after the first successful read
                // no further SDO traffic occurs until Initialize resets it. If GetIdentityObject
                // throws, the cache stays Empty and the next call tries the read again.
                if (this.identityObject.IsEmpty)
                {
                    value = GetIdentityObject();
                    this.identityObject = value;
                }
                else
                {
                    value = this.identityObject;
                }
                return value;
            }
        }
    }
}
