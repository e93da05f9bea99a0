/*
 * Holds one CANopen PDO: a communication record read from the object dictionary, plus the list of
 * variables mapped into it. A map made with the parameterless constructor must be given a record
 * through SetPdoCommunicationRecord. That method decodes the COB-ID flags, transmission type and
 * inhibit time into fields, and most members throw InvalidOperationException while the record is
 * still null. Variables are then appended with Add, and the size, count and index properties are
 * computed from the stored record and the mapped entries.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    using System;
    using System.ComponentModel;

    [TypeConverter(typeof(PdoMapTypeConverter))]
    public class PdoMap
    {
        /// <summary>
        /// Bit 31 of the COB-ID sub-entry. When it is set, SetPdoCommunicationRecord treats the PDO
        /// as disabled.
        /// </summary>
        [CLSCompliant(false)]
        public const uint PdoCobIdValidBit = 0x80000000;
        /// <summary>
        /// Bit 30 of the COB-ID. When it is set, remote requests are treated as not allowed.
        /// </summary>
        [CLSCompliant(false)]
        public const uint RtrCobIdValidBit = 0x40000000;
        /// <summary>
        /// Keeps the low 11 bits, so 0x40000181 &amp; 0x7FF gives 0x181.
        /// </summary>
        [CLSCompliant(false)]
        public const uint BaseCobIdMask = 0x7FF;

        #region Fields

        /// <summary>
        /// Raw value of sub-entry 1 with its flag bits included. The enabled, RTR and base fields
        /// are derived from it, and all of them change together only in SetPdoCommunicationRecord.
        /// </summary>
        private uint cobId;
        private uint baseCobId;
        private bool pdoEnabled;
        private bool rtrAllowed;

        private PdoTransmissionType transmissionType;
        private int inhibitTime;
        
        /// <summary>
        /// PDO Communication record
        /// 0x1400-0x15FF Receive PDO, 0x1800-0x18FF Transmit PDO
        /// </summary>
        private RecordObject pdoCommRecord;

        /// <summary>
        /// Mapped objects
        /// 0x1600-0x17FF Receive PDO, 0x1A00-0x1AFF Transmit PDO
        /// </summary>
        private PdoVarObjectCollection mappedObjects;

        #endregion
        
        #region Constructor

        /// <summary>
        /// The mapping list exists from the start, so PdoVarObjects and the indexer work even
        /// before a record is set.
        /// </summary>
        public PdoMap()
        {
            mappedObjects = new PdoVarObjectCollection();
        }
          
        /// <summary>
        /// 
        /// </summary>
        /// <param name="communicationRecord"></param>
        public PdoMap(RecordObject communicationRecord) : this()
        {
            this.SetPdoCommunicationRecord(communicationRecord);
        }
        
        #endregion

        #region Public Methods

        /// <summary>
        /// This method is necessary after creating an empty pdo map with the 
        /// default constructor PdoMap()
        /// </summary>
        /// <param name="pdoCommunicationRecord"></param>
        public void SetPdoCommunicationRecord(RecordObject pdoCommunicationRecord)
        {
            // DS301 Specification CiA V1.1.: page 33
            uint cobId = DictionaryEntryConverter.ParseUInt32(pdoCommunicationRecord[1].ParameterValue);

            // Both flags are inverted, so a set bit means disabled or no RTR. For example,
            // 0x80000181 gives pdoEnabled false and rtrAllowed true, while 0x40000181 gives an
            // enabled PDO that refuses RTR.
            pdoEnabled = ((cobId & PdoCobIdValidBit) == PdoCobIdValidBit ? false : true);
            rtrAllowed = ((cobId & RtrCobIdValidBit) == RtrCobIdValidBit ? false : true);

            // Sub-entry 2 is looked up under the record's own index. When it is missing or its
            // text does not parse, transmissionType keeps whatever value it already had, so a
            // repeated call does not reset it.
            VarObject transmissionTypeEntry = pdoCommunicationRecord.SubElements.GetVarObjectByDictionaryIndex(pdoCommunicationRecord.Index, (byte)2);
            if (transmissionTypeEntry != null)
            {//PDO defined.
                uint outtype;
                bool converted = DictionaryEntryConverter.TryParseUInt32(transmissionTypeEntry.ParameterValue, out outtype, 0);
                if (converted)
                {
                    this.transmissionType = new PdoTransmissionType(Convert.ToInt32(outtype));
                }
            }

            // Sub-entry 5 is optional. When it is absent or fails to parse, inhibitTime keeps its
            // previous value, which is 0 on a new map. Convert.ToInt32 throws OverflowException
            // for values above int.MaxValue.
            VarObject inhibitTimeEntry = pdoCommunicationRecord.SubElements.GetVarObjectByDictionaryIndex(pdoCommunicationRecord.Index, (byte)5);
            if (inhibitTimeEntry != null)
            {// Not available for all PDOs.
                uint outtype;
                bool converted = DictionaryEntryConverter.TryParseUInt32(inhibitTimeEntry.ParameterValue, out outtype, 0);
                if (converted)
                {
                    this.inhibitTime = Convert.ToInt32(outtype);
                }
            }

            // The record is stored last. If parsing above throws on a first call, the map still
            // has no record and its guarded members keep throwing.
            this.cobId = cobId;
            this.baseCobId = (cobId & BaseCobIdMask);
            this.pdoCommRecord = pdoCommunicationRecord;
        }
        
        /// <summary>
        /// A communication record is required because the access check depends on whether its index
        /// is a receive record. Entries are appended in call order, and NumberOfMappedObjects reads
        /// the last one appended.
        /// </summary>
        public void Add(PdoVarObject varObj)
        {
            if(pdoCommRecord == null)
            {
                throw new InvalidOperationException("[PdoMap.Add] PdoCommRecord is null");
            }
            CheckVarAccessType(varObj.MappedObject);
            mappedObjects.Add(varObj);
        }

        /// <summary>
        /// Linear search by the mapped object's Name, using ordinal string equality. The first
        /// match wins, and null is returned when nothing matches.
        /// </summary>
        public PdoVarObject GetPdoVar(string parameterName)
        {
            if (pdoCommRecord == null)
            {
                throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
            }
            foreach(PdoVarObject pdoVar in mappedObjects)
            {
                if (pdoVar.MappedObject.Name == parameterName)
                {
                    return pdoVar;
                }
            }
            return null;
        }

        /// <summary>
        /// This function checks if there is some possible configuration mistake. 
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private bool CheckVarAccessType(VarObject v)
        {
            if (pdoCommRecord == null)
            {
                throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
            }

            bool result = false;
            // Direction comes from the record index. A receive PDO accepts write-only or
            // read-write-on-process-output variables. Any other index accepts read-only, constant
            // or read-write-on-process-input variables. Every other access type gives false.
            if (ObjectDictionary.IsRPdoCommunicationRecordIndex(this.CommunicationRecordIndex))
            {// Receive PDO.
                if (v.AccessType == DictionaryEntryAccessType.WriteOnly ||
                    v.AccessType == DictionaryEntryAccessType.ReadWriteOnProcessOutput)
                {
                    result = true;
                }
            }
            else
            {// Transmission PDO.
                if (v.AccessType == DictionaryEntryAccessType.ReadOnly ||
                    v.AccessType == DictionaryEntryAccessType.Constant ||
                    v.AccessType == DictionaryEntryAccessType.ReadWriteOnProcessInput)
                {
                    result = true;
                }
            }

            return result;
        }
        
        #endregion
        #region Public Properties

        /// <summary>
        /// Rounds the bit size up to whole bytes: 17 bits give (17 + 7) / 8 = 3, 16 bits give 2,
        /// and an empty map gives 0.
        /// </summary>
        public int SizeInBytes
        {
            get
            {
                return (this.SizeInBits + 7) / 8;
            }
        }

        public int SizeInBits
        {
            get
            {
                if (pdoCommRecord == null)
                {
                    throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
                }
                // The size is the highest end bit over all entries, not their sum, so gaps are
                // allowed. Entries at bit 0 with 16 bits and at bit 24 with 8 bits give max(16,
                // 32) = 32.
                int sizeInBits = 0;
                foreach(PdoVarObject pv in mappedObjects)
                {
                    sizeInBits = Math.Max(sizeInBits, pv.BitPosition + pv.SizeInBits);
                }
                return sizeInBits;
            }
        }

        [CLSCompliant(false)]
        public ushort CommunicationRecordIndex
        {
            get
            {
                if (pdoCommRecord == null)
                {
                    throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
                }
                return this.pdoCommRecord.Index;
            }
        }

        public byte NumberOfMappedObjects
        {
            get
            {
                if (pdoCommRecord == null)
                {
                    throw new InvalidOperationException("[PdoMap.PdoCommRecord] is null");
                }
                // Reports the mapping sub-index of the last entry rather than the list count. This
                // equals the count when entries were added with sub-indices 1, 2, 3 in order.
                // Convert.ToByte throws OverflowException above 255, and an empty list gives 0.
                if (mappedObjects.Count > 0)
                {
                    return Convert.ToByte(mappedObjects[mappedObjects.Count - 1].MappingRecordSubIndex);
                }
                return Convert.ToByte(mappedObjects.Count);
            }
        }

        [CLSCompliant(false)]
        public ushort MappingRecordIndex
        {
            get
            {
                if (pdoCommRecord == null)
                {
                    throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
                }
                // The mapping record sits 0x200 above its communication record, so 0x1400 gives
                // 0x1600 and 0x1800 gives 0x1A00, matching the ranges in the field comments.
                return (ushort)(pdoCommRecord.Index + 0x0200);
            }
        }

        [CLSCompliant(false)]
        public uint CobId
        {
            get
            {
                if (pdoCommRecord == null)
                {
                    throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
                }
                return this.cobId;
            }
        }

        [CLSCompliant(false)]
        public uint BaseCobId
        {
            get
            {
                if (pdoCommRecord == null)
                {
                    throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
                }
                return this.baseCobId;
            }
        }

        public bool IsEnabled
        {
            get
            {
                if (pdoCommRecord == null)
                {
                    throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
                }
                return this.pdoEnabled;
            }
        }

        public bool RtrAllowed
        {
            get
            {
                if (pdoCommRecord == null)
                {
                    throw new InvalidOperationException("PdoMap.PdoCommRecord is null");
                }
                return this.rtrAllowed;
            }
        }

        /// <summary>
        /// Last recorded transmission type of this PDO.
        /// </summary>
        public PdoTransmissionType TransmissionType
        {
            get
            {
                return this.transmissionType;
            }
        }

        /// <summary>
        /// Like TransmissionType, this property does not check for a record. Before
        /// SetPdoCommunicationRecord both return their field defaults.
        /// </summary>
        public int InhibitTime
        {
            get
            {
                return this.inhibitTime;
            }
        }

        /// <summary>
        /// Goes through CommunicationRecordIndex, so it throws while no record is set. Every index
        /// that is not a receive communication record counts as transmission.
        /// </summary>
        public PdoType PdoType
        {
            get
            {
                if (ObjectDictionary.IsRPdoCommunicationRecordIndex(CommunicationRecordIndex))
                {
                    return PdoType.Receive;
                }
                return PdoType.Transmission;
            }
        }
        
        /// <summary>
        /// Gets the list of PDO mapped signals.
        /// </summary>
        public PdoVarObjectCollection PdoVarObjects
        {
            get
            {
                return this.mappedObjects;
            }
        }

        /// <summary>
        /// Positional access with no record check. An out-of-range index fails inside the
        /// collection.
        /// </summary>
        public PdoVarObject this[int index]
        {
            get
            {
                return mappedObjects[index];
            }
        }
        #endregion
    }
}
