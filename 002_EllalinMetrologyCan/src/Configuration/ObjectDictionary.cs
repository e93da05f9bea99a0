using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Contains CAN object dictionary data and functionality for a device.
    /// </summary>
    [TypeConverter(typeof(ObjectDictionaryTypeConverter))]
    public class ObjectDictionary
    {
        /// <summary>
        /// Offset between a PDO communication parameter index and its PDO mapping parameter index.
        /// </summary>
        [CLSCompliant(false)]
        public const ushort PdoMappingIndexOffset = 0x0200;

        /// <summary>
        /// Start index for object dictionary entries holding RPDO communication parameters.
        /// </summary>
        [CLSCompliant(false)]
        public const ushort ReceivePdoCommunicationObjectStartIndex = 0x1400;

        /// <summary>
        /// Start index for dictionary entries holding RPDO mapping parameters.
        /// </summary>
        [CLSCompliant(false)]
        public const ushort ReceivePdoMappingObjectStartIndex = 0x1600;

        /// <summary>
        /// Start index for dictionary entries holding TPDO communication parameters.
        /// </summary>
        [CLSCompliant(false)]
        public const ushort TransmitPdoCommunicationObjectStartIndex = 0x1800;

        /// <summary>
        /// Start index for dictionary entries holding TPDO mapping parameters.
        /// </summary>
        [CLSCompliant(false)]
        public const ushort TransmitPdoMappingObjectStartIndex = 0x1A00;

        /// <summary>
        /// Start index for object dictionary entries holding standardized
        /// device profile parameters.  
        /// </summary>
        [CLSCompliant(false)]
        public const ushort StandardizedDeviceProfileStartIndex = 0x6000;

        /// <summary>
        /// Index of present device profile type for multiple device profile.
        /// </summary>        
        [CLSCompliant(false)]
        public const ushort MultipleDeviceProfileTypeIndex = 0x67FF;

        /// <summary>
        /// Number of entries between profile parameter iterations
        /// in a device that implements multiple device profiles.
        /// </summary>        
        [CLSCompliant(false)]
        public const ushort MultipleDeviceProfileOffset = 0x0800;

        /// <summary>
        /// Maximum number of internal device profile modules.
        /// </summary>        
        public const int MaximumDeviceProfileModules = 8;

        /// <summary>
        /// Start of pre-defined defstruct entries.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "int refers to the CANopen int data type.")]
        public const int PreDefinedDefstructStartIndex = 0x20;

        /// <summary>
        /// Start of Manufacturer-Specific Zone 1 defstruct entries.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "int refers to the CANopen int data type.")]
        public const int ManufacturerDefstructStartIndex = 0x40;

        /// <summary>
        /// Start of any Device Profile Zone 2 defstructs.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "int refers to the CANopen int data type.")]
        public const int DeviceProfileDefstructStartIndex = 0x80;

        /// <summary>
        /// DS_402 offset between successive DS_402 defstructs, when there
        /// are multiple instances of a given defstruct index in the dictionary.        
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "int refers to the CANopen int data type.")]
        public const int DeviceProfileDefstructOffset = 0x40;

        /// <summary>
        /// Size of a defstruct entry range within the object dictionary.
        /// </summary>
        public const int DefstructRegionSize = 31;

        #region Fields

        ReadOnlyDictionaryObjectCollection dictionaryObjects;
        ReadOnlyArrayObjectCollection arrayObjects;
        ReadOnlyRecordObjectCollection recordObjects;
        ReadOnlyVarObjectCollection varObjects;
        ReadOnlyDomainObjectCollection domainObjects;
        ReadOnlyCommunicationVarObjectCollection communicationVarObjects;
        readonly List<SupportedObject> supportedObjects;
        ReadOnlyPdoMapCollection transmitPdoMaps;
        ReadOnlyPdoMapCollection receivePdoMaps;

        #endregion
            
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectDictionary"/> class.
        /// </summary>
        public ObjectDictionary()
        { 
            InitializeCollections();
            this.supportedObjects = new List<SupportedObject>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectDictionary"/> class.
        /// </summary>
        /// <param name="collection">Collection of objects.</param>
        public ObjectDictionary(DictionaryObjectCollection collection) 
            : this()
        {
            SetDictionaryObjects(collection);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the collection of Objects defined in the specific
        /// device's object dictionary. 
        /// <para>
        /// <paramref name="collection" /> is a collection of objects,
        /// either parsed or user-created, that should contain the
        /// set of objects defined by the device's object dictionary.
        /// </para>
        /// </summary>
        /// <param name="collection">Collection of objects to parse.</param>
        /// <exception cref="ArgumentNullException">Collection is null.</exception>
        public void SetDictionaryObjects(DictionaryObjectCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection",
                    "[ObjectDictionary.SetDictionaryObjects] collection is a null reference.");
            }
            SetDictionaryCollections(collection);
            SetSupportedObjectList();
            SetPdoMapping();
            SetCommunicationVarObjects();
        }

        /// <summary>
        /// Gets the supported object indexes of the specific dictionary object category.
        /// </summary>
        /// <param name="category">Supported object category.</param>
        /// <returns>List of supported object indexes of the specified <paramref name="category"/>.</returns>   
        [CLSCompliant(false)]
        public ushort[] GetSupportedObjects(DictionaryObjectCategory category)
        {
            ArrayList objects = new ArrayList();
            int count = 0;
            foreach(SupportedObject supportedObject in this.supportedObjects)
            {
                if (supportedObject.Category == category)
                {
                    objects.Add(supportedObject);
                    count++;
                }
            }
            ushort[] supportedObjectsByCategory = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                SupportedObject supportedObject = (SupportedObject)objects[i];
                supportedObjectsByCategory[i] = supportedObject.Index;
            }
            return supportedObjectsByCategory;
        }

        /// <summary>
        /// Gets all object indexes supported by the device.
        /// </summary>
        /// <returns>All object indexes supported by the device.</returns>         
        public SupportedObject[] GetSupportedObjects()
        {
            SupportedObject[] objects = new SupportedObject[this.supportedObjects.Count];
            this.supportedObjects.CopyTo(objects);
            return objects;
        }

        /// <summary>
        /// Indicates whether the indexed object is supported by the device.
        /// </summary>
        /// <param name="index">Dictionary index.</param>
        /// <param name="category">Supported object category.</param>
        /// <returns>True if the object exists in the dictionary; otherwise false.</returns>        
        [CLSCompliant(false)]
        public bool IsObjectSupported(ushort index, DictionaryObjectCategory category)
        {
            ushort[] supportedObjects = this.GetSupportedObjects(category);
            foreach (ushort objectIndex in supportedObjects)
            {
                if (index == objectIndex) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Indicates whether the indexed object is supported by the device.
        /// </summary>
        /// <param name="index">Dictionary index.</param>
        /// <returns>True if the object exists in the dictionary; otherwise false.</returns>
        [CLSCompliant(false)]
        public bool IsObjectSupported(ushort index)
        {
            SupportedObject[] supportedObjects = this.GetSupportedObjects();
            foreach (SupportedObject supportedObject in supportedObjects)
            {
                if (index == supportedObject.Index) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Retrieves the object entry with the specified parameter name from the object dictionary.
        /// </summary>
        /// <param name="parameterName">String value of object parameter name.</param>
        /// <returns>A <see cref="DictionaryObject"/> representing the entry data.</returns>    
        public DictionaryObject GetDictionaryObject(string parameterName)
        {
            // first look in the dictionary object collection...
            DictionaryObject dictionaryObject = DictionaryObjects[parameterName];
            if (dictionaryObject == null)
            {
                // If not found, try the var objects.  These are for some reason not a subset
                // of the dictionary objects...
                return VarObjects[parameterName];
            }

            return dictionaryObject;
        }
        
        /// <summary>
        /// Retrieves the object entry with the specified index from the object dictionary.
        /// </summary>
        /// <param name="index">Dictionary index.</param>
        /// <returns>A <see cref="DictionaryObject"/> with the specified index; otherwise null.</returns>        
        [CLSCompliant(false)]
        public DictionaryObject GetDictionaryObject(ushort index)
        {
            return this.DictionaryObjects[index];
        }

        /// <summary>
        /// Retrieves the <see cref="VarObject"/> entry in the dictionary.
        /// </summary>
        /// <param name="parameterName">String value of parameter name.</param>
        /// <returns>A <see cref="VarObject"/> with the specified name; otherwise null.</returns>         
        public VarObject GetVarObject(string parameterName)
        {
            return VarObjects[parameterName];
        }
        
        /// <summary>
        /// Retrieves the <see cref="VarObject"/> entry with the specified 
        /// <paramref name="index" />, and <paramref name="subIndex" />.
        /// </summary>
        /// <param name="index">Dictionary index.</param>
        /// <param name="subIndex">Dictionary sub-index.</param>
        /// <returns>A <see cref="VarObject"/> entry; otherwise null.</returns>        
        [CLSCompliant(false)]
        public VarObject GetVarObject(ushort index, byte subIndex)
        {
            return VarObjects.GetVarObjectByIndex(index, subIndex);
        }

        /// <summary>
        /// Retrieves the <see cref="VarObject"/> entry in the dictionary.
        /// </summary>
        /// <param name="index">Dictionary index.</param>
        /// <returns><see cref="VarObject"/> for given <paramref name="index"/>; otherwise null.</returns>        
        [CLSCompliant(false)]
        public VarObject GetVarObject(ushort index)
        {
            return GetVarObject(index, 0);
        }

        /// <summary>
        /// Retrieves the <see cref="RecordObject"/> entry in the dictionary.
        /// </summary>
        /// <param name="index">Dictionary index.</param>
        /// <returns><see cref="RecordObject"/> for given <paramref name="index"/>; otherwise null.</returns>        
        [CLSCompliant(false)]
        public RecordObject GetRecordObject(ushort index)
        {
            return RecordObjects[index];
        }

        /// <summary>
        /// Retrieves the <see cref="RecordObject"/> entry in the dictionary.
        /// </summary>
        /// <param name="parameterName">String value of parameter name.</param>
        /// <returns><see cref="RecordObject"/> for given <paramref name="parameterName"/>; otherwise null.</returns>        
        public RecordObject GetRecordObject(string parameterName)
        {
            return RecordObjects[parameterName];
        }

        /// <summary>
        /// Retrieves the <see cref="ArrayObject"/> entry in the dictionary.
        /// </summary>
        /// <param name="index">Dictionary index.</param>
        /// <returns><see cref="ArrayObject"/> for given <paramref name="index"/>; otherwise null.</returns>        
        [CLSCompliant(false)]
        public ArrayObject GetArrayObject(ushort index)
        {
            return ArrayObjects[index];
        }

        /// <summary>
        /// Retrieves the <see cref="ArrayObject"/> entry in the dictionary.
        /// </summary>
        /// <param name="parameterName">String value of parameter name.</param>
        /// <returns><see cref="ArrayObject"/> for given <paramref name="parameterName"/>; otherwise null.</returns>        
        public ArrayObject GetArrayObject(string parameterName)
        {
            return ArrayObjects[parameterName];
        }

        /// <summary>
        /// Gets the <see cref="PdoMap"/> entry for a RPDO/TPDO variable.
        /// </summary>
        /// <param name="type">PDO mapping type.</param>
        /// <param name="varParameterName">Variable name.</param>
        /// <returns>PdoMap type.</returns>
        public PdoMap GetPdoMap(PdoType type, string varParameterName)
        {
            if (type == PdoType.Transmission)
            {
                return TransmitPdoMaps[varParameterName];
            }
            else
            {
                return ReceivePdoMaps[varParameterName];
            }
        }

        /// <summary>
        /// Gets the <see cref="PdoMap"/> entry for a RPDO/TPDO variable.
        /// </summary>
        /// <param name="type">PDO mapping type.</param>
        /// <param name="pdoNumber">The RPDO/TPDO number.</param>
        /// <returns>PdoMap type.</returns>
        [CLSCompliant(false)]
        public PdoMap GetPdoMap(PdoType type, ushort pdoNumber)
        {
            if (type == PdoType.Transmission)
            {
                return TransmitPdoMaps[pdoNumber];
            }
            else
            {
                return ReceivePdoMaps[pdoNumber];
            }
        }

        /// <summary>
        /// Gets the <see cref="PdoMap"/> entry for a RPDO/TPDO variable.
        /// </summary>
        /// <param name="index">The object index.</param>
        /// <returns>PdoMap type.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Specified index is an invalid dictionary index.</exception>
        public PdoMap GetPdoMap(int index)
        {
            if ((index > 0xFFFF) || (index < 0))
            {
                String message = "Specified number is not an allowable dictionary index.";
                throw new ArgumentOutOfRangeException("index", index, message);
            }
            ushort objIndex = System.Convert.ToUInt16(index);
            if (!(ObjectDictionary.IsPdoCommunicationRecordIndex(objIndex) ||
                 ObjectDictionary.IsPdoMapRecordIndex(objIndex)))
            {
                String message = "Specified index does not correspond to a pdo mapping or communication record index.";
                throw new ArgumentException(message);
            }
            //Index might be the communcation parameters record index or the
            //mapping record index--so we have to check both.
            foreach (PdoMap pdoMap in this.TransmitPdoMaps)
            {
                if (pdoMap.CommunicationRecordIndex.Equals(objIndex) ||
                    pdoMap.MappingRecordIndex.Equals(objIndex))
                {
                    return pdoMap;
                }
            }
            foreach (PdoMap pdoMap in this.ReceivePdoMaps)
            {
                if (pdoMap.CommunicationRecordIndex.Equals(objIndex) ||
                    pdoMap.MappingRecordIndex.Equals(objIndex))
                {
                    return pdoMap;
                }
            }
            return null;
        }

        /// <summary>
        /// Specifies whether the specified <paramref name="parameterName"/> is mapped in the given PDO type.
        /// </summary>
        /// <param name="pdoType">PDO mapping type.</param>
        /// <param name="parameterName">Variable name.</param>
        /// <returns>True if object is mapped in the given PDO type; otherwise false.</returns>
        public bool IsPdoMapped(PdoType pdoType, string parameterName)
        {
            if (parameterName == null)
            {
                throw new ArgumentNullException("parameterName", "ObjectDictionary.IsPdoMapped");
            }
            if (parameterName.Length == 0)
            {
                throw new ArgumentException("The parameter name cannot be the empty string.", "parameterName");
            }
            Boolean mappingExists = false;
            ReadOnlyPdoMapCollection pdoMaps;
            if (pdoType == PdoType.Transmission)
            {
                pdoMaps = this.transmitPdoMaps;
            }
            else
            {
                pdoMaps = this.receivePdoMaps;
            }
            if (pdoMaps[parameterName] != null)
            {
                mappingExists = true;
            }
            return mappingExists;   
        }

        /// <summary>
        /// Specifies whether the specified <paramref name="index"/> and <paramref name="subIndex"/>
        /// is mapped in the given PDO type.
        /// </summary>
        /// <param name="pdoType">PDO mapping type.</param>
        /// <param name="index">Dictionary index.</param>
        /// <param name="subIndex">Dictionary sub-index.</param>
        /// <returns>True if index is mapped in the given PDO type; otherwise false.</returns>
        [CLSCompliant(false)]
        public bool IsPdoMapped(PdoType pdoType, ushort index, byte subIndex)
        {
            VarObject varObject = GetVarObject(index, subIndex);
            return (varObject != null) && (this.IsPdoMapped(pdoType, varObject.Name));
        }
        
        #endregion

        #region Public Static Methods/Properties

        #region IsPdoRecordIndex

        /// <summary>
        /// Specifies whether the supplied index number corresponds to a PDO record index (i.e, PDO Communications
        /// Parameters, or PDO Mapping Parameters column).
        /// </summary>
        /// <param name="index">The index number to check if it is a PDO record index.</param>
        /// <returns>True if index points to a PDO Communication Parameter or Mapping Parameter record, otherwise false.</returns>
        [CLSCompliant(false)]
        public static bool IsPdoRecordIndex(ushort index)
        {
            if ((index >= ReceivePdoCommunicationObjectStartIndex) && (index < TransmitPdoMappingObjectStartIndex + (2 * 256)))
            {
                return true;
            }
            return false;   
        }

        /// <summary>
        /// Specifies whether the supplied index number corresponds to a PDO Communication Parameter record index.
        /// </summary>
        /// <param name="index">The index number to check if it is a PDO Communication Parameter record index.</param>
        /// <returns>True if the request index number points to a PDO Communication Parameter recrod.</returns>
        [CLSCompliant(false)]
        public static bool IsPdoCommunicationRecordIndex(ushort index)
        {
            if (IsRPdoCommunicationRecordIndex(index) || IsTPdoCommunicationRecordIndex(index))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Specifies whether the supplied index number corresponds to a RPDO Communication Parameter record index.
        /// </summary>
        /// <param name="index">The index number to check if it is a RPDO Communication Parameter record index.</param>
        /// <returns>True if the request index number points to a RPDO Communication Parameter recrod.</returns>
        [CLSCompliant(false)]
        public static bool IsRPdoCommunicationRecordIndex(ushort index)
        {
            if ((index >= ReceivePdoCommunicationObjectStartIndex) && (index < ReceivePdoMappingObjectStartIndex))
            {
                return true;
            }
            return false;   
        }

        /// <summary>
        /// Specifies whether the supplied index number corresponds to a TPDO Communication Parameter record index.
        /// </summary>
        /// <param name="index">The index number to check if it is a TPDO Communication Parameter record index.</param>
        /// <returns>True if the request index number points to a TPDO Communication Parameter recrod.</returns>
        [CLSCompliant(false)]
        public static bool IsTPdoCommunicationRecordIndex(ushort index)
        {
            const int firstTPDOCommunicationRecordIndex = TransmitPdoCommunicationObjectStartIndex;
            const int lastTPDOCommunicationRecordIndex = firstTPDOCommunicationRecordIndex + 512 - 1;

            if ((index >= firstTPDOCommunicationRecordIndex) && (index <= lastTPDOCommunicationRecordIndex))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Specifies whether the supplied index number corresponds to a PDO Mapping Parameter record index.
        /// </summary>
        /// <param name="index">The index number to check if it is a PDO Mapping Parameter record index.</param>
        /// <returns>True if the request index number points to a PDO Mapping Parameter recrod.</returns>
        [CLSCompliant(false)]
        public static bool IsPdoMapRecordIndex(ushort index)
        {
            if (IsRPdoMapRecordIndex(index) || IsTPdoMapRecordIndex(index))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Specifies whether the supplied index number corresponds to an RPDO Mapping Parameter record index.
        /// </summary>
        /// <param name="index">The index number to check if it is a RPDO Mapping Parameter record index.</param>
        /// <returns>True if the request index number points to a RPDO Mapping Parameter recrod.</returns>
        [CLSCompliant(false)]
        public static bool IsRPdoMapRecordIndex(ushort index)
        {
            if ((index >= ReceivePdoMappingObjectStartIndex) && (index < TransmitPdoCommunicationObjectStartIndex))
            {
                return true;
            }
            return false;   
        }

        /// <summary>
        /// Specifies whether the supplied index number corresponds to a TPDO Mapping Parameter record index.
        /// </summary>
        /// <param name="index">The index number to check if it is a TPDO Mapping Parameter record index.</param>
        /// <returns>True if the request index number points to a TPDO Mapping Parameter recrod.</returns>
        [CLSCompliant(false)]
        public static bool IsTPdoMapRecordIndex(ushort index)
        {
            const int firstTPDOMappingRecordIndex = TransmitPdoMappingObjectStartIndex;
            const int lastTPDOMappingRecordIndex = firstTPDOMappingRecordIndex + 512 - 1;

            if ((index >= firstTPDOMappingRecordIndex) && (index <= lastTPDOMappingRecordIndex))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region IsDefStruct

        /// <summary>
        /// Checks if the index points to a parameter defined by
        /// H appendix, Table 56, DS305 pre-defined parameter defstruct,
        /// Table 62 Manufacturer Specific Zone 1 defstructs entries, 
        /// or Table 67 Device Profile Zone 2 defstructs entries.
        /// </summary>
        /// <param name="index">Index number to check.</param>
        /// <returns>True if index corresponds to a defstruct entry, otherwise false.</returns>
        [CLSCompliant(false)]
        public static bool IsDefStruct(ushort index)
        {
            const int defstructParameterLength = 6;

            const int manufacturerSpecificLength = 32;
            const int manufacturerSpecificEnd = ManufacturerDefstructStartIndex +
                (manufacturerSpecificLength - 1);
            
            if( index == defstructParameterLength ||
                (index >= PreDefinedDefstructStartIndex && 
                 index <= (PreDefinedDefstructStartIndex + 32 - 1)))
            {
                return true;
            }

            if(index >= ManufacturerDefstructStartIndex &&
               index <= manufacturerSpecificEnd)
            {
                return true;
            }

            const int deviceProfileLength = 480;
            const int deviceProfileEnd = DeviceProfileDefstructStartIndex +
                (deviceProfileLength - 1);
            const int deviceProfileStructSpacing = 64;
            if (index >= DeviceProfileDefstructStartIndex &&
                index <= deviceProfileEnd &&
                (index % deviceProfileStructSpacing) <= DefstructRegionSize)
            {
                return true;
            }

            return false;
        }

        #endregion

        #endregion

        #region Protected/Private Methods

        private void InitializeCollections()
        {
            DictionaryObjectCollection collection = new DictionaryObjectCollection();

            this.dictionaryObjects = new ReadOnlyDictionaryObjectCollection(collection);
            this.arrayObjects = new ReadOnlyArrayObjectCollection(collection);
            this.recordObjects = new ReadOnlyRecordObjectCollection(collection);
            this.varObjects = new ReadOnlyVarObjectCollection(collection);
            this.domainObjects = new ReadOnlyDomainObjectCollection(collection);
            this.communicationVarObjects = new ReadOnlyCommunicationVarObjectCollection(new CommunicationVarObject[] { });
            this.transmitPdoMaps = new ReadOnlyPdoMapCollection(new PdoMap[] { });
            this.receivePdoMaps = new ReadOnlyPdoMapCollection(new PdoMap[] { });
        }

        private void SetDictionaryCollections(DictionaryObjectCollection collection)
        {
            this.dictionaryObjects = new ReadOnlyDictionaryObjectCollection(collection);
            this.arrayObjects = new ReadOnlyArrayObjectCollection(collection);
            this.recordObjects = new ReadOnlyRecordObjectCollection(collection);
            this.varObjects = new ReadOnlyVarObjectCollection(collection);
            this.domainObjects = new ReadOnlyDomainObjectCollection(collection);
        }

        private void SetCommunicationVarObjects()
        {
            // create the communcation var objects based on the pdo mapping...
            ArrayList communcationVarObjects = new ArrayList(this.varObjects.Count);
            foreach (VarObject varObject in this.varObjects)
            {
                communcationVarObjects.Add
                (
                    new CommunicationVarObject(this.TransmitPdoMaps, this.ReceivePdoMaps, varObject)
                );
            }

            // create the poor man's collection of these objects...
            CommunicationVarObject[] varObjects = new CommunicationVarObject[communcationVarObjects.Count];
            communcationVarObjects.CopyTo(varObjects);
            this.communicationVarObjects = new ReadOnlyCommunicationVarObjectCollection(varObjects);
        }

        private void SetSupportedObjectList()
        {
            this.supportedObjects.Clear();
            foreach (DictionaryObject dictionaryObject in this.dictionaryObjects)
            {
                SupportedObject supportObject = new SupportedObject(dictionaryObject.Index,
                                                                    dictionaryObject.Category);
                this.supportedObjects.Add(supportObject);
            }
        }

        private void SetPdoMapping()
        {
            this.transmitPdoMaps = this.GetPdoMapping(PdoType.Transmission);
            this.receivePdoMaps = this.GetPdoMapping(PdoType.Receive);
        }

        private ReadOnlyPdoMapCollection GetPdoMapping(PdoType type)
        {
            ArrayList pdoMaps = new ArrayList();
            // for the given pdp type, find the corresponding communication objects
            // that are supported...
            ushort[] pdoCommunicationObjects = this.GetSupportedPdoCommunicationObjects(type);
            foreach (ushort communicationObjectIndex in pdoCommunicationObjects)
            {
                // ok, for each supported pdo communication object, find the 
                // corresponding pdo mapping object...
                RecordObject commRecord = this.GetRecordObject(communicationObjectIndex);
                RecordObject pdoMappingRecord = this.GetRecordObject(System.Convert.ToUInt16(communicationObjectIndex + PdoMappingIndexOffset));

                // create the mapping object for the given pdo data in the RTPDO structure...
                PdoMap pdoMap = new PdoMap(commRecord);
                // only link the tpdo map to the appropriate dictionary objects if the
                // pdo is enabled...
                if (pdoMap.IsEnabled)
                {
                    // link the pdo communication record and pdo mapping record
                    // to the actual objects mapped by the pdo...
                    this.SetPdoMapLinks(pdoMap, commRecord, pdoMappingRecord);
                }
                pdoMaps.Add(pdoMap);
            }

            // create the poor man's collection of these objects...
            PdoMap[] maps = new PdoMap[pdoMaps.Count];
            pdoMaps.CopyTo(maps);
            return new ReadOnlyPdoMapCollection(maps);
        }

        private void SetPdoMapLinks(PdoMap map, RecordObject commRecord, RecordObject mappingRecord)
        {
            //Get the number of mapping entries in this pdo
            byte numberOfEntries = DictionaryEntryConverter.ParseByte(mappingRecord[0].ParameterValue);
            
            int bitOffset = 0;
            
            //Now loop through the mapping objects and set links
            for (byte subIndex = 1; subIndex <= numberOfEntries; subIndex++)
            {
                //parse the value of the data in the subindex.  It is a 32 bit value
                //comprised of:
                //MSW = object index 
                //byte 3 = object subindex
                //LSB = bit length of data
                string parameterValue = mappingRecord[subIndex].ParameterValue;
                if (parameterValue.Length != 10)
                {
                    String format = String.Format("Invalid communication object [{0}], " +
                        "mapped object (0x{1}) has invalid mapping entry.",
                        commRecord.Index.ToString("X"), subIndex.ToString("X"));
                    throw new InvalidPdoCommunicationMappingEntryException(format);
                }
                ushort mapIndex = System.Convert.ToUInt16(parameterValue.Substring(2, 4), 16);
                byte mapSubIndex = System.Convert.ToByte(parameterValue.Substring(6, 2), 16);
                byte mapBitLength = System.Convert.ToByte(parameterValue.Substring(8, 2), 16);

                VarObject poMap = this.GetVarObject(mapIndex, mapSubIndex);
                if (poMap != null)
                {
                    PdoVarObject pdoMap = new PdoVarObject(poMap);
                    // the bit length from the mapping entry determines the size
                    // of the mapped variable...
                    pdoMap.SizeInBits = mapBitLength;
                    pdoMap.BitPosition = bitOffset;
                    pdoMap.MappingRecordIndex = mappingRecord.Index;
                    pdoMap.MappingRecordSubIndex = mappingRecord[subIndex].SubIndex;
                    bitOffset += pdoMap.SizeInBits;
                    map.Add(pdoMap);
                }
                else
                {
                    bitOffset += mapBitLength;
                }
            }
        }
        
        private ushort[] GetSupportedPdoCommunicationObjects(PdoType type)
        {
            List<ushort> communicationObjects = new List<ushort>();
            // for the given pdo type, find all of the supported communication
            // objects.  A device _should_ provide the entire range of supported
            // objects, and simply set them to state disabled.  However, this
            // is not always the case, so just find available objects in the 
            // pdo communication object range...
            uint communicationObjectStartIndex;
            if (type == PdoType.Transmission)
            {
                communicationObjectStartIndex = TransmitPdoCommunicationObjectStartIndex;
            }
            else
            {
                communicationObjectStartIndex = ReceivePdoCommunicationObjectStartIndex;
            }
            uint communicationObjectEndIndex = communicationObjectStartIndex + 0x200 - 1;

            SupportedObject[] supportedObjects = this.GetSupportedObjects();
            foreach (SupportedObject supportObject in supportedObjects)
            {
                if ((supportObject.Index >= communicationObjectStartIndex) &&
                    (supportObject.Index <= communicationObjectEndIndex))
                {
                    communicationObjects.Add(supportObject.Index);
                }
            }

            return communicationObjects.ToArray();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Transmit PDO maps collection.
        /// </summary>
        public ReadOnlyPdoMapCollection TransmitPdoMaps
        {
            get
            {
                return this.transmitPdoMaps;
            }
        }

        /// <summary>
        /// Receive PDO maps collection.
        /// </summary>
        public ReadOnlyPdoMapCollection ReceivePdoMaps
        {
            get
            {
                return this.receivePdoMaps;
            }
        }

        /// <summary>
        /// Gets the collection of Dictionary objects in the object dictionary.
        /// </summary>
        public ReadOnlyDictionaryObjectCollection DictionaryObjects
        {
            get 
            {
                return this.dictionaryObjects;
            }
        }

        /// <summary>
        /// Gets the collection of Var objects in the object dictionary.
        /// </summary>
        public ReadOnlyVarObjectCollection VarObjects
        {
            get 
            {
                return this.varObjects;
            }
        }

        /// <summary>
        /// Gets the collection of Array objects in the object dictionary.
        /// </summary>
        public ReadOnlyArrayObjectCollection ArrayObjects
        {
            get 
            { 
                return this.arrayObjects;
            }
        }

        /// <summary>
        /// Gets the collection of Record objects in the object dictionary.
        /// </summary>
        public ReadOnlyRecordObjectCollection RecordObjects
        {
            get 
            {
                return this.recordObjects;
            }
        }

        /// <summary>
        /// Gets the collection of domain objects in the object dictionary.
        /// </summary>
        public ReadOnlyDomainObjectCollection DomainObjects
        {
            get 
            {
                return this.domainObjects;
            }
        }

        /// <summary>
        /// Gets the communication <see cref="VarObject"/> containing its PDO mapping status types.
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCommunicationVarObjectCollection CommunicationVarObjects
        {
            get
            {
                return this.communicationVarObjects;
            }
        }

        #endregion

        #region Indexer

        /// <summary>
        /// Gets the object at the specified <paramref name="index"/> from the object dictionary.
        /// </summary>
        /// <value>The <see cref="ObjectDictionary"/> at the specified <paramref name="index"/>.</value>
        [CLSCompliant(false)]
        public DictionaryObject this[ushort index]
        {
            get
            {
                return GetDictionaryObject(index);
            }
        }

        /// <summary>
        /// Gets the object at the specified <paramref name="parameterName"/> from the object dictionary.
        /// </summary>
        /// <value>The <see cref="ObjectDictionary"/> at the specified <paramref name="parameterName"/>.</value>
        public DictionaryObject this[string parameterName]
        {
            get
            {
                return GetDictionaryObject(parameterName);
            }
        }

        /// <summary>
        /// Gets the <see cref="VarObject"/> at the specified <paramref name="index"/> and <paramref name="subIndex"/> from the object dictionary.
        /// </summary>
        /// <value>The <see cref="ObjectDictionary"/> at the specified <paramref name="index"/> and <paramref name="subIndex"/>.</value>
        [CLSCompliant(false)]
        public VarObject this[ushort index, byte subIndex]
        {
            get
            {
                return GetVarObject(index, subIndex);
            }
        }
        #endregion
    }
}
