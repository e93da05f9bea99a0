/*
 * Implements a node's communication profile by turning most property reads and writes into SDO
 * reads or writes against the node given to Initialize. Each access is addressed by a predefined
 * object index and a sub-index. Initialize must run first: it stores the node and its
 * configuration, then caches the dictionary's error-field, store, restore and identity entries,
 * which later decide whether a feature is supported. Optional getters and setters throw a
 * feature-not-supported exception when IsCommunicationProfileFeatureSupported says no, while the
 * store, restore and clear operations do nothing or return a zero value instead. Device type and
 * identity are cached after their first read; every other value is read from the node on each
 * access.
 */
#region Using Directives

using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using System.Runtime.InteropServices;

#endregion // Using Directives

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    internal class EllalinCanDS301CommunicationProfile : IDS301CommunicationProfile
    {
        #region Properties

        /// <summary>
        /// Comes from the configuration captured in Initialize, so reading it before Initialize
        /// dereferences a null configuration. Every support check and the cached entries in
        /// SetCommunicationObjects go through this dictionary.
        /// </summary>
        public ObjectDictionary Dictionary
        {
            get { return deviceConfiguration.Dictionary; }
        }

        public byte NodeId
        {
            // Gives 0 until Initialize has stored a node, so the number used in SDO addresses and
            // in exception messages is only meaningful after Initialize.
            get
            {
                if (ds301Device != null)
                    return ds301Device.NodeId;

                return 0;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Must be called before any other member. The node and configuration are assigned before
        /// SetCommunicationObjects so that its lookups use this node's dictionary and its error
        /// message shows the real node id. If the dictionary has no identity record, the exception
        /// escapes from here, but the node and configuration stay assigned.
        /// </summary>
        public void Initialize(IDS301Device node)
        {
            // Clears any identity cached from an earlier node, so the next Identity access reads
            // it again over SDO.
            identityObject = IdentityObject.Empty;
            ds301Device = node;
            deviceConfiguration = node.Configuration;

            SetCommunicationObjects();
        }

        #endregion Public Methods

        #region IDS301CommunicationProfile Members

        #region Mandatory Features

        /// <summary>
        /// Gets the device type object.
        /// </summary>
        public DeviceType DeviceType
        {
            // Lazily read and cached: the first access does a 4-byte SDO read at sub-index 0, and
            // later accesses return the same object without touching the bus.
            get 
            {
                if (deviceType == null)
                {
                    Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.DeviceType, 0, 4);
                    ds301Device.SdoRead(sdo);
                    deviceType = new DeviceType(BitConverter.ToUInt32(sdo.Data, 0));
                }
                return deviceType; 
            }
        }

        /// <summary>
        /// Gets the error register object.
        /// </summary>
        public EmcyErrorRegister ErrorRegister
        {
            // Not cached, because the register changes with the node's error state: each access
            // does a fresh 1-byte SDO read at sub-index 0 and casts that byte to the
            // error-register flags.
            get
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.ErrorRegister, 0, 1);
                ds301Device.SdoRead(sdo);
                return (EmcyErrorRegister)sdo.Data[0];
            }
        }

        #endregion Mandatory Features

        #region Optional Features

        public bool IsManufacturerStatusRegisterSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerStatusRegister); }
        }

        public uint ManufacturerStatusRegister
        {
            // Throws before any bus traffic when the dictionary lacks the entry; otherwise reads 4
            // bytes at sub-index 0 and decodes them with BitConverter in host byte order.
            get
            {
                if (!IsManufacturerStatusRegisterSupported)
                    throw NewCpFeatureNotSupportedException("Manufacturer Status Register");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.ManufacturerStatusRegister, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
        }

        /// <summary>
        /// Unlike GetPredefinedErrorField, this does nothing when the field is unsupported instead
        /// of throwing. Writing 0 to sub-index 0, the entry count, is the request to clear the
        /// list.
        /// </summary>
        public void ClearPredefinedErrorField()
        {
            if (IsPredefinedErrorFieldSupported)
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.PredefinedErrorField, 0, 1);
                sdo.Data[0] = 0;
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsPredefinedErrorFieldSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.PredefinedErrorField); }
        }

        /// <summary>
        /// Get predefined error field.
        /// </summary>
        /// <returns>uint[n]</returns>
        public uint[] GetPredefinedErrorField()
        {
            // Throws before any read if the error field is absent from the dictionary.
            if (!IsPredefinedErrorFieldSupported)
                throw NewCpFeatureNotSupportedException("Pre-Defined Error Field");

            // Sub-index 0 holds the number of stored errors as one byte, so the result has between
            // 0 and 255 entries.
            Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.PredefinedErrorField, 0, 1);
            ds301Device.SdoRead(sdo);
            byte numberOfError = sdo.Data[0];

            // With a count of 0 the loop body never runs and an empty array comes back after a
            // single SDO read.
            uint[] preDefinedErrorField = new uint[numberOfError];
            // The same Sdo is reused for every entry, so the buffer is widened from the 1-byte
            // count to the 4-byte entry size before the loop.
            sdo.BufferSize = 4;
            // Entries live at sub-indices 1 to n but are stored from array slot 0. For example, a
            // count of 2 reads sub 1 into slot 0 and sub 2 into slot 1.
            for (uint subIndex = 1; subIndex <= numberOfError; subIndex++)
            {
                sdo.SubIndex = subIndex;
                ds301Device.SdoRead(sdo);
                preDefinedErrorField[subIndex-1] = BitConverter.ToUInt32(sdo.Data, 0);
            }

            return preDefinedErrorField;
        }        

        public bool IsCobIdSyncSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CobIdSync); }
        }

        public uint CobIdSync
        {
            get
            {
                if (!IsCobIdSyncSupported)
                    throw NewCpFeatureNotSupportedException("COB-ID SYNC");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdSync, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            // The setter runs the same support check as the getter and sends the 4 bytes from
            // BitConverter.GetBytes, which are in host byte order.
            set 
            {
                if (!IsCobIdSyncSupported)
                    throw NewCpFeatureNotSupportedException("COB-ID SYNC");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdSync, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsCommunicationCyclePeriodSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CommunicationCyclePeriod); }
        }

        /// <summary>
        /// Same pattern as the other 32-bit entries: a support check, then a 4-byte SDO transfer at
        /// sub-index 0.
        /// </summary>
        public uint CommunicationCyclePeriod
        {
            get
            {
                if (!IsCommunicationCyclePeriodSupported)
                    throw NewCpFeatureNotSupportedException("Communication Cycle Period");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.CommunicationCyclePeriod, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            set 
            {
                if (!IsCommunicationCyclePeriodSupported)
                    throw NewCpFeatureNotSupportedException("Communication Cycle Period");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.CommunicationCyclePeriod, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsSynchronousWindowLengthSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.SynchronousWindowLength); }
        }

        /// <summary>
        /// A 32-bit entry accessed at sub-index 0, guarded by its own support check in both
        /// directions.
        /// </summary>
        public uint SynchronousWindowLength
        {
            get
            {
                if (!IsSynchronousWindowLengthSupported)
                    throw NewCpFeatureNotSupportedException("Synchronous Window Length");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.SynchronousWindowLength, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            set
            {
                if (!IsSynchronousWindowLengthSupported)
                    throw NewCpFeatureNotSupportedException("Synchronous Window Length");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.SynchronousWindowLength, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsManufacturerDeviceNameSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerDeviceName); }
        }

        public string ManufacturerDeviceName
        {
            // The buffer is sized for the largest visible string the dictionary type allows. Only
            // the sdo.Result.Size bytes the node actually returned are decoded as ASCII.
            get
            {
                if (!IsManufacturerDeviceNameSupported)
                    throw NewCpFeatureNotSupportedException("Manufacturer Device Name");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.ManufacturerDeviceName, 0, DictionaryEntryConverter.SizeInBytes(DictionaryEntryDataType.VisibleString));
                ds301Device.SdoRead(sdo);
                string name = System.Text.Encoding.ASCII.GetString(sdo.Data, 0, sdo.Result.Size);
                // Trailing NUL padding is removed first, then surrounding whitespace. For example,
                // bytes for " Probe7 " followed by two NULs come back as "Probe7".
                return name.TrimEnd('\0').Trim();
            }
        }

        public bool IsManufacturerHardwareVersionSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerHardwareVersion); }
        }

        public string ManufacturerHardwareVersion
        {
            // Decoded the same way as the device name: ASCII over the returned length, then NULs
            // and spaces trimmed.
            get
            {
                if (!IsManufacturerHardwareVersionSupported)
                    throw NewCpFeatureNotSupportedException("Manufacturer Hardware Version");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.ManufacturerHardwareVersion, 0, DictionaryEntryConverter.SizeInBytes(DictionaryEntryDataType.VisibleString));
                ds301Device.SdoRead(sdo);
                string name = System.Text.Encoding.ASCII.GetString(sdo.Data, 0, sdo.Result.Size);
                return name.TrimEnd('\0').Trim();
            }
        }

        public bool IsManufacturerSoftwareVersionSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ManufacturerSoftwareVersion); }
        }

        public string ManufacturerSoftwareVersion
        {
            // Decoded the same way as the device name: ASCII over the returned length, then NULs
            // and spaces trimmed.
            get
            {
                if (!IsManufacturerSoftwareVersionSupported)
                    throw NewCpFeatureNotSupportedException("Manufacturer Software Version");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.ManufacturerSoftwareVersion, 0, DictionaryEntryConverter.SizeInBytes(DictionaryEntryDataType.VisibleString));
                ds301Device.SdoRead(sdo);
                string name = System.Text.Encoding.ASCII.GetString(sdo.Data, 0, sdo.Result.Size);
                return name.TrimEnd('\0').Trim();
            }
        }

        public bool IsGuardTimeSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.GuardTime); }
        }

        public ushort GuardTime
        {
            // A 16-bit entry, so the SDO size is 2 and BitConverter.ToUInt16 decodes the first two
            // bytes.
            get
            {
                if (!IsGuardTimeSupported)
                    throw NewCpFeatureNotSupportedException("Guard Time");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.GuardTime, 0, 2);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt16(sdo.Data, 0);
            }
            set
            {
                if (!IsGuardTimeSupported)
                    throw NewCpFeatureNotSupportedException("Guard Time");

                // BitConverter.GetBytes of a ushort yields exactly 2 bytes, which matches the size
                // given to the Sdo.
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.GuardTime, 0, 2);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsLifetimeFactorSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.LifetimeFactor); }
        }

        public byte LifetimeFactor
        {
            // A single-byte entry; the exception text names it "Life Time".
            get
            {
                if (!IsLifetimeFactorSupported)
                    throw NewCpFeatureNotSupportedException("Life Time");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.LifetimeFactor, 0, 1);
                ds301Device.SdoRead(sdo);
                return sdo.Data[0];
            }
            set 
            {
                if (!IsLifetimeFactorSupported)
                    throw NewCpFeatureNotSupportedException("Life Time");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.LifetimeFactor, 0, 1);
                // Writes into the existing one-byte buffer rather than replacing it, unlike the
                // wider setters that assign a fresh array from BitConverter.GetBytes.
                sdo.Data[0] = value;
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsStoreParametersSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.StoreParameters); }
        }

        /// <summary>
        /// Sub-indices 4 to 127 are the ones this class treats as manufacturer-specific. The range
        /// check runs before the support check, so an out-of-range value throws even when the store
        /// entry is absent.
        /// </summary>
        public bool IsSaveManParameterSupported(byte subIndex)
        {
            if (subIndex < 4 || subIndex > 127)
                throw new ArgumentException("EllalinCanDS301Device.IsSaveManParameterSupported invalid sub index", "subIndex");

            // The && short-circuit keeps storeParametersArray from being indexed when it is null,
            // which is exactly the unsupported case.
            if (this.IsStoreParametersSupported && storeParametersArray[subIndex] != null)
                return true;

            return false;
        }

        /// <summary>
        /// Supported only when the store array exists and has a record at the sub-index equal to
        /// the numeric value of the enum member.
        /// </summary>
        public bool IsSaveParameterSupported(StoreParameterType type)
        {
            if (IsStoreParametersSupported)
            {
                VarObject record = storeParametersArray.GetRecord((byte)type);
                if (record != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a StoreParameter built from 0, instead of throwing, when the store entry or this
        /// sub-index is missing, so callers cannot tell "unsupported" from a node reporting 0.
        /// </summary>
        public StoreParameter GetSaveParameters(StoreParameterType type)
        {
            StoreParameter storeParameter = new StoreParameter(0);
            if (IsStoreParametersSupported && IsSaveParameterSupported(type))
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.StoreParameters, (byte)type, 4);
                ds301Device.SdoRead(sdo);
                storeParameter = new StoreParameter(BitConverter.ToUInt32(sdo.Data, 0));
            }

            return storeParameter;
        }

        /// <summary>
        /// The range check comes after the default value is created but before any support check or
        /// SDO access, so a sub-index outside 4 to 127 always throws.
        /// </summary>
        public StoreParameter GetSaveManParameters(byte subIndex)
        {
            StoreParameter storeParameter = new StoreParameter(0);
            if (subIndex < 4 || subIndex > 127)
                throw new ArgumentException("EllalinCanDS301Device.GetSaveManParameters invalid sub index", "subIndex");

            if (IsStoreParametersSupported && IsSaveManParameterSupported(subIndex))
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.StoreParameters, subIndex, 4);
                ds301Device.SdoRead(sdo);
                storeParameter = new StoreParameter(BitConverter.ToUInt32(sdo.Data, 0));
            }

            return storeParameter;
        }

        /// <summary>
        /// Silently does nothing when unsupported. Otherwise it writes the save signature to the
        /// sub-index named by the enum value.
        /// </summary>
        public void StoreParameters(StoreParameterType type)
        {
            if (IsStoreParametersSupported && IsSaveParameterSupported(type))
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.StoreParameters, (byte)type, 4);
                // The signature packs 's' into the low byte, so on a little-endian host GetBytes
                // sends the characters s, a, v, e in that order.
                sdo.Data = BitConverter.GetBytes(SaveParameterSignature);
                ds301Device.SdoWrite(sdo);
            }
        }

        /// <summary>
        /// Same as StoreParameters but for a manufacturer sub-index, which is range-checked first
        /// and must exist in the dictionary's store array.
        /// </summary>
        public void StoreManParameters(byte subIndex)
        {
            if (subIndex < 4 || subIndex > 127)
                throw new ArgumentException("EllalinCanDS301Device.StoreManParameters invalid sub index", "subIndex");

            if (IsStoreParametersSupported && IsSaveManParameterSupported(subIndex))
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.StoreParameters, subIndex, 4);
                sdo.Data = BitConverter.GetBytes(SaveParameterSignature);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsRestoreDefaultParametersSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.RestoreDefaultParameters); }
        }

        /// <summary>
        /// Mirrors IsSaveParameterSupported against the restore-defaults array, keyed by the enum's
        /// numeric value.
        /// </summary>
        public bool IsRestoreParameterSupported(StoreParameterType type)
        {
            if (IsRestoreDefaultParametersSupported)
            {
                VarObject record = restoreDefaultParametersArray.GetRecord((byte)type);
                if (record != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same 4 to 127 range rule as the store variant; an out-of-range value throws before the
        /// support check.
        /// </summary>
        public bool IsRestoreManParameterSupported(byte subIndex)
        {
            if (subIndex < 4 || subIndex > 127)
                throw new ArgumentException("EllalinCanDS301Device.IsRestoreManParameterSupported invalid sub index", "subIndex");

            if (IsRestoreDefaultParametersSupported && restoreDefaultParametersArray[subIndex] != null)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a RestoreParameter built from 0 when restore is unsupported or the sub-index is
        /// missing, rather than throwing.
        /// </summary>
        public RestoreParameter GetRestoreParameters(StoreParameterType type)
        {
            RestoreParameter restoreParameter = new RestoreParameter(0);
            if (IsRestoreDefaultParametersSupported && IsRestoreParameterSupported(type))
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.RestoreDefaultParameters, (byte)type, 4);
                ds301Device.SdoRead(sdo);
                restoreParameter = new RestoreParameter(BitConverter.ToUInt32(sdo.Data, 0));
            }

            return restoreParameter;
        }

        /// <summary>
        /// Validates the sub-index range before any support check or SDO access.
        /// </summary>
        public RestoreParameter GetRestoreManParameters(byte subIndex)
        {
            RestoreParameter restoreParameter = new RestoreParameter(0);
            if (subIndex < 4 || subIndex > 127)
                throw new ArgumentException("EllalinCanDS301Device.GetRestoreManParameters invalid sub index", "subIndex");

            if (IsRestoreDefaultParametersSupported && IsRestoreManParameterSupported(subIndex))
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.RestoreDefaultParameters, subIndex, 4);
                ds301Device.SdoRead(sdo);
                restoreParameter = new RestoreParameter(BitConverter.ToUInt32(sdo.Data, 0));
            }

            return restoreParameter;
        }

        /// <summary>
        /// A no-op when unsupported. Otherwise it writes the load signature, which with 'l' in the
        /// low byte goes out as l, o, a, d on a little-endian host.
        /// </summary>
        public void RestoreParameters(StoreParameterType type)
        {
            if (IsRestoreDefaultParametersSupported && IsRestoreParameterSupported(type))
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.RestoreDefaultParameters, (byte)type, 4);
                sdo.Data = BitConverter.GetBytes(RestoreParameterSignature);
                ds301Device.SdoWrite(sdo);
            }
        }

        /// <summary>
        /// Range-checked manufacturer variant of RestoreParameters; it also does nothing when the
        /// sub-index has no entry in the restore array.
        /// </summary>
        public void RestoreManParameters(byte subIndex)
        {
            if (subIndex < 4 || subIndex > 127)
                throw new ArgumentException("EllalinCanDS301Device.RestoreManParameters invalid sub index", "subIndex");

            if (IsRestoreDefaultParametersSupported && IsRestoreManParameterSupported(subIndex))
            {
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.RestoreDefaultParameters, subIndex, 4);
                sdo.Data = BitConverter.GetBytes(RestoreParameterSignature);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsCobIdTimestampSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CobIdTime); }
        }

        /// <summary>
        /// A 32-bit entry at sub-index 0, guarded in both directions by the time-stamp support
        /// check.
        /// </summary>
        public uint CobIdTimestamp
        {
            get
            {
                if (!IsCobIdTimestampSupported)
                    throw NewCpFeatureNotSupportedException("COB-ID Time Stamp");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdTimestamp, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            set
            {
                if (!IsCobIdTimestampSupported)
                    throw NewCpFeatureNotSupportedException("COB-ID Time Stamp");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdTimestamp, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsHighResolutionTimestampSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.HighResolutionTimestamp); }
        }

        /// <summary>
        /// A 32-bit entry at sub-index 0, guarded in both directions by its own support check.
        /// </summary>
        public uint HighResolutionTimestamp
        {
            get
            {
                if (!IsHighResolutionTimestampSupported)
                    throw NewCpFeatureNotSupportedException("High Resolution Time Stamp");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.HighResolutionTimestamp, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            set
            {
                if (!IsHighResolutionTimestampSupported)
                    throw NewCpFeatureNotSupportedException("High Resolution Time Stamp");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.HighResolutionTimestamp, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsCobIdEmcySupported
        {
            // The feature enum member is spelled CodIdEmergency and maps to the CobIdEmergency
            // object index.
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.CodIdEmergency); }
        }

        /// <summary>
        /// A 32-bit entry read and written at sub-index 0 after the EMCY support check.
        /// </summary>
        public uint CobIdEmcy
        {
            get
            {
                if (!IsCobIdEmcySupported)
                    throw NewCpFeatureNotSupportedException("COB_ID EMCY");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdEmergency, 0, 4);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt32(sdo.Data, 0);
            }
            set
            {
                if (!IsCobIdEmcySupported)
                    throw NewCpFeatureNotSupportedException("COB_ID EMCY");

                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.CobIdEmergency, 0, 4);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsInhibitTimeEmcySupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.InhibitTimeEmergency); }
        }

        /// <summary>
        /// A 16-bit entry, so the transfer size is 2 in both directions.
        /// </summary>
        public ushort InhibitTimeEmcy
        {
            get
            {
                if (!IsInhibitTimeEmcySupported)
                    throw NewCpFeatureNotSupportedException("Inhibit Time Emergency");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.InhibitTimeEmergency, 0, 2);
                ds301Device.SdoRead(sdo);
                return BitConverter.ToUInt16(sdo.Data, 0);
            }
            set
            {
                if (!IsInhibitTimeEmcySupported)
                    throw NewCpFeatureNotSupportedException("Inhibit Time Emergency");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.InhibitTimeEmergency, 0, 2);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }
        public bool IsProducerHeartbeatTimeSupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.ProducerHeartbeatTime); }
        }

        public ushort ProducerHeartbeatTime
        {
            get 
            {
                if (!IsProducerHeartbeatTimeSupported)
                    throw NewCpFeatureNotSupportedException("Producer Heartbeat Time");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.ProducerHeartbeatTime, 0, 2);
                // Only an SdoException triggers the retry. The same Sdo is reused, and if the
                // second read also fails its exception reaches the caller.
                try
                {
                    ds301Device.SdoRead(sdo);                                  
                }
                catch (SdoException)
                {
                    // On some devices the first access to this entry fails,
                    // so wait briefly and read it once more.
                    System.Threading.Thread.Sleep(250);
                    ds301Device.SdoRead(sdo);                
                }
                return BitConverter.ToUInt16(sdo.Data, 0);
            }
            // The setter has no retry; a failed write propagates straight away.
            set 
            {
                if (!IsProducerHeartbeatTimeSupported)
                    throw NewCpFeatureNotSupportedException("Producer Heartbeat Time");
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.ProducerHeartbeatTime, 0, 2);
                sdo.Data = BitConverter.GetBytes(value);
                ds301Device.SdoWrite(sdo);
            }
        }

        public bool IsIdentitySupported
        {
            get { return IsCommunicationProfileFeatureSupported(CommunicationProfileFeature.IdentityObject); }
        }

        /// <summary>
        /// The support check always passes, because IsCommunicationProfileFeatureSupported treats
        /// the identity object as mandatory.
        /// </summary>
        public IdentityObject Identity
        {
            get
            {
                if (!IsIdentitySupported)
                    throw NewCpFeatureNotSupportedException("Identity Object");

                // IdentityObject.Empty, set in Initialize, marks "not read yet". After the first
                // read the cached object is returned without further SDO traffic.
                if (identityObject.IsEmpty)
                {
                    IdentityObject identity = GetIdentityObject();
                    identityObject = identity;

                    return identity;
                }
                else
                    return identityObject;
            }
        }

        #endregion Optional Features

        #endregion IDS301CommunicationProfile Members

        #region Private Methods

        /// <summary>
        /// Called once from Initialize. The three arrays may come back null, and that null is what
        /// the support checks later read as "unsupported". The identity record is required, so its
        /// absence aborts initialization.
        /// </summary>
        private void SetCommunicationObjects()
        {
            predefinedErrorFieldArray = Dictionary.GetArrayObject(PredefinedObjectIndex.PredefinedErrorField);
            storeParametersArray = Dictionary.GetArrayObject(PredefinedObjectIndex.StoreParameters);
            restoreDefaultParametersArray = Dictionary.GetArrayObject(PredefinedObjectIndex.RestoreDefaultParameters);
            identityObjectRecord = Dictionary.GetRecordObject(PredefinedObjectIndex.Identity);
            if (identityObjectRecord == null)
            {
                string msg = string.Format(
                    "Object dictionary for node (0x{0}) does not contain identity record.",
                    NodeId.ToString("X"));

                throw new ApplicationException(msg);
            }
        }

        /// <summary>
        /// Sub-index 1 is always read. Sub-indices 2 to 4 are read only when the cached record has
        /// an entry at that position, and each one read sets its flag in the features value. Absent
        /// ones stay 0, so the flags tell a real 0 from a missing entry.
        /// </summary>
        private IdentityObject GetIdentityObject()
        {
            if (IsIdentitySupported)
            {
                IdentityObjectFeatures identityFeatures = 0;

                // One Sdo is reused for all four reads, and only its SubIndex changes between
                // them.
                Sdo sdo = new Sdo(NodeId, PredefinedObjectIndex.Identity, 1, 4);

                ds301Device.SdoRead(sdo);
                uint vendorId = BitConverter.ToUInt32(sdo.Data, 0);

                uint productCode = 0;
                if (identityObjectRecord[2] != null)
                {
                    sdo.SubIndex = 2;
                    ds301Device.SdoRead(sdo);
                    productCode = BitConverter.ToUInt32(sdo.Data, 0);
                    identityFeatures |= IdentityObjectFeatures.ProductCode;
                }

                uint revisionNumber = 0;
                if (identityObjectRecord[3] != null)
                {
                    sdo.SubIndex = 3;
                    ds301Device.SdoRead(sdo);
                    revisionNumber = BitConverter.ToUInt32(sdo.Data, 0);
                    identityFeatures |= IdentityObjectFeatures.RevisionNumber;
                }

                uint serialNumber = 0;
                if (identityObjectRecord[4] != null)
                {
                    sdo.SubIndex = 4;
                    ds301Device.SdoRead(sdo);
                    serialNumber = BitConverter.ToUInt32(sdo.Data, 0);
                    identityFeatures |= IdentityObjectFeatures.SerialNumber;
                }

                return new IdentityObject(identityFeatures, vendorId, productCode, revisionNumber, serialNumber);
            }

            return null;
        }
        
        /// <summary>
        /// Mandatory features report true without consulting the dictionary. The three array-based
        /// features depend on the arrays cached in SetCommunicationObjects. Consumer heartbeat
        /// always reports false. Every other feature is mapped to its object index and counts as
        /// supported only if the dictionary holds a VarObject there.
        /// </summary>
        public bool IsCommunicationProfileFeatureSupported(CommunicationProfileFeature feature)
        {
            bool isSupported = false;
            
            // Mandatory Features
            if (feature == CommunicationProfileFeature.DeviceType ||
                feature == CommunicationProfileFeature.ErrorRegister ||
                feature == CommunicationProfileFeature.IdentityObject)
            {
                // Assume supported
                isSupported = true;
            }
            else if (feature == CommunicationProfileFeature.PredefinedErrorField)
            {
                if (predefinedErrorFieldArray != null)
                    isSupported = true;
            }
            else if (feature == CommunicationProfileFeature.StoreParameters)
            {
                if (storeParametersArray != null)
                    isSupported = true;
            }
            else if (feature == CommunicationProfileFeature.RestoreDefaultParameters)
            {
                if (restoreDefaultParametersArray != null)
                    isSupported = true;
            }
            else if (feature == CommunicationProfileFeature.ConsumerHeartbeatTime)
                return false;
            else
            {
                // A feature with no case below leaves this at 0, so the dictionary is queried at
                // index 0.
                ushort objIndex = 0;
                switch (feature)
                {
                    case CommunicationProfileFeature.ManufacturerStatusRegister: objIndex = PredefinedObjectIndex.ManufacturerStatusRegister; break;
                    case CommunicationProfileFeature.CobIdSync: objIndex = PredefinedObjectIndex.CobIdSync; break;
                    case CommunicationProfileFeature.CommunicationCyclePeriod: objIndex = PredefinedObjectIndex.CommunicationCyclePeriod; break;
                    case CommunicationProfileFeature.SynchronousWindowLength: objIndex = PredefinedObjectIndex.SynchronousWindowLength; break;
                    case CommunicationProfileFeature.ManufacturerDeviceName: objIndex = PredefinedObjectIndex.ManufacturerDeviceName; break;
                    case CommunicationProfileFeature.ManufacturerHardwareVersion: objIndex = PredefinedObjectIndex.ManufacturerHardwareVersion; break;
                    case CommunicationProfileFeature.ManufacturerSoftwareVersion: objIndex = PredefinedObjectIndex.ManufacturerSoftwareVersion; break;
                    case CommunicationProfileFeature.GuardTime: objIndex = PredefinedObjectIndex.GuardTime; break;
                    case CommunicationProfileFeature.LifetimeFactor: objIndex = PredefinedObjectIndex.LifetimeFactor; break;
                    case CommunicationProfileFeature.CobIdTime: objIndex = PredefinedObjectIndex.CobIdTimestamp; break;
                    case CommunicationProfileFeature.HighResolutionTimestamp: objIndex = PredefinedObjectIndex.HighResolutionTimestamp; break;
                    case CommunicationProfileFeature.CodIdEmergency: objIndex = PredefinedObjectIndex.CobIdEmergency; break;
                    case CommunicationProfileFeature.InhibitTimeEmergency: objIndex = PredefinedObjectIndex.InhibitTimeEmergency; break;
                    case CommunicationProfileFeature.ProducerHeartbeatTime: objIndex = PredefinedObjectIndex.ProducerHeartbeatTime; break;
                }

                // A plain type test: any dictionary entry at the index that is not a VarObject
                // counts as unsupported.
                if (this.Dictionary[objIndex] is VarObject)
                    isSupported = true;
            }

            return isSupported;
        }

        /// <summary>
        /// Only builds the exception; callers throw it. The node id is printed in hex, so node 10
        /// appears as "A".
        /// </summary>
        private CommunicationProfileFeatureNotSupportedException NewCpFeatureNotSupportedException(string communicationProfileObject)
        {
            string msg = string.Format(
                "{0} object is not supported by node ({1})",
                communicationProfileObject, this.NodeId.ToString("X"));

            return new CommunicationProfileFeatureNotSupportedException(msg);
        }

        #endregion Private Methods

        #region Private Constants

        /// <summary>
        /// Packs four ASCII characters into one 32-bit value, with the last character in the most
        /// significant byte.
        /// </summary>
        private const uint SaveParameterSignature = ((uint)'e' << 24) | ((uint)'v' << 16) | ((uint)'a' << 8) | 's';    // 'save'
        /// <summary>
        /// Built the same way as the save signature, with 'l' in the low byte and 'd' in the high
        /// byte.
        /// </summary>
        private const uint RestoreParameterSignature = ((uint)'d' << 24) | ((uint)'a' << 16) | ((uint)'o' << 8) | 'l';    // 'load'

        #endregion // Private Constants

        #region Private Data

        /// <summary>
        /// The node that every SDO read and write goes through; it is set by Initialize and also
        /// supplies NodeId.
        /// </summary>
        private IDS301Device ds301Device;
        private DeviceConfiguration deviceConfiguration;
        /// <summary>
        /// Cache for the DeviceType getter; it stays null until the first access reads it.
        /// </summary>
        private DeviceType deviceType;
        /// <summary>
        /// Identity cache; IdentityObject.Empty means it has not been read since the last
        /// Initialize.
        /// </summary>
        private IdentityObject identityObject;
        /// <summary>
        /// Null when the node's dictionary has no predefined error field, which makes that feature
        /// unsupported.
        /// </summary>
        private ArrayObject predefinedErrorFieldArray;
        /// <summary>
        /// Null when there is no store-parameters entry; otherwise it is indexed by sub-index to
        /// test individual store slots.
        /// </summary>
        private ArrayObject storeParametersArray;
        private ArrayObject restoreDefaultParametersArray;
        /// <summary>
        /// Used to decide which optional identity sub-indices 2 to 4 are read; it is never null
        /// after a successful Initialize.
        /// </summary>
        private RecordObject identityObjectRecord;

        #endregion // Private Data
    }
}
