/*
 * Builds an ObjectDictionary from an already parsed DCF IniFile. GetObjectDictionary first reads
 * the index lists in the [MandatoryObjects], [OptionalObjects] and [ManufacturerObjects] sections.
 * It then looks up each listed index's hex-named section, reads its ObjectType key and turns the
 * section into a Var, Array, Record or Domain object. Arrays and records also collect the "sub"
 * sections that follow them in the file. Every problem found goes through the same
 * validation-event path: a handler can set IgnoreEvent to let parsing continue with a fallback
 * value, and otherwise the DcfException is thrown and parsing stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Can.Dcf
{
    /// <summary>
    /// The only instance state is the validation handler list, so one handler object can be reused
    /// for several files; handlers attached to it apply to every later call.
    /// </summary>
    public class IniFileObjectDictionaryHandler
    {
        // define object preferences
        //
        // supported attributes:
        // DICTIONARY ENTRY            INI FILE ENTRY                DATA TYPE
        //ObjectCode                    ObjectType                    ushort
        //DataType                    DataType                    ushort
        //Denotation Name                ParameterName                string
        //DefaultValue                DefaultValue                ASCII string
        //Upper Limit                    HighLimit                    determined from datatype
        //Lower Limit                    LowLimit                    determined from datatype
        //EntryCategory                next to PDO mapping                byte
        //PDOMapping                    MappingsSupported            byte
        //subindex                    SupportedObject index

        readonly static ILog log =
            LogManager.GetLogger(typeof(IniFileObjectDictionaryHandler));


        #region Public Interface

        /// <summary>
        /// Gets the ObjectDictionary.
        /// </summary>
        /// <param name="iniFile"></param>
        /// <returns></returns>
        public ObjectDictionary GetObjectDictionary(IniFile iniFile)
        {
            // Objects are extracted fully before the dictionary is filled, so any extraction error
            // is raised before SetDictionaryObjects runs.
            ObjectDictionary objDict = new ObjectDictionary();
            DictionaryObjectCollection allObjs = ExtractDictionaryObjects(iniFile);
            try
            {
                objDict.SetDictionaryObjects(allObjs);
            }
            catch (InvalidPdoCommunicationMappingEntryException x)
            {
                // A PDO mapping failure is rewrapped as an Error-severity DcfException. If a
                // handler ignores it, the dictionary is still returned in whatever state
                // SetDictionaryObjects left it.
                OnDcfValidationEvent(new DcfValidationEventArgs(new DcfException(x.Message, DcfValidationError.InvalidPdoMappingEntry, x), DcfValidationSeverity.Error));
            }
            return objDict;
        }
        #endregion
        #region Private Methods

        #region .Ini File to CAN objects
        /// <summary>
        /// Extracts the supported objects list from within the specified .ini file.
        /// </summary>
        /// <param name="iniFile"></param>
        /// <returns></returns>
        private SupportedObject[] ExtractSuppObjList(IniFile iniFile)
        {
            ArrayList list = new ArrayList();
            // The three lists are appended in this fixed order, so mandatory objects are always
            // processed and added to the collection before optional ones, and optional ones before
            // manufacturer ones.
            list.AddRange(ExtractSuppObjList(iniFile, DictionaryObjectCategory.Mandatory));
            list.AddRange(ExtractSuppObjList(iniFile, DictionaryObjectCategory.Optional));
            list.AddRange(ExtractSuppObjList(iniFile, DictionaryObjectCategory.Manufacturer));

            // Copies the untyped ArrayList into a typed array; the casts cannot fail because only
            // SupportedObject arrays were added.
            SupportedObject[] suppObjs = new SupportedObject[list.Count];
            for (int i = 0; i < suppObjs.Length; i++)
            {
                suppObjs[i] = (SupportedObject)list[i];
            }
            return suppObjs;
        }

        private SupportedObject[] ExtractSuppObjList(IniFile iniFile, DictionaryObjectCategory category)
        {
            SupportedObject[] suppObjs = null;
            // The enum name forms the section name, so Mandatory looks up [MandatoryObjects],
            // Optional looks up [OptionalObjects], and so on.
            string header = category + "Objects";
            IniSection secSuppObjects = iniFile.GetSection(header, true);

            if (secSuppObjects == null)
            {
                // A missing optional or manufacturer list is normal and returns an empty list
                // silently; only a missing mandatory list raises an event.
                if (category != DictionaryObjectCategory.Mandatory)
                {
                    return new SupportedObject[0]; // optional and manufacturer lists may be absent
                }
                string msg = string.Format("Section [{0}] not found.", header);
                OnDcfValidationEvent(msg, header, DcfValidationError.MandatorySectionMissing);
                // Reached only if a handler ignored the missing-section event; parsing then
                // continues with no mandatory objects.
                return new SupportedObject[0]; // check for mandatory section
            }

            // Key 0 holds the declared count and keys 1..N hold the indices, so a section
            // declaring N objects needs at least N + 1 keys.
            ushort suppObjsCount = GetSupportedObjectsCount(secSuppObjects);
            IniKeyCollection keyList = secSuppObjects.Keys;
            // Example: SupportedObjects=3 but only keys 1 and 2 present gives Count 3 < 4, so the
            // event fires and, if ignored, the count is clamped to 2. The addition is done in int,
            // so a count of 65535 cannot wrap.
            if (keyList.Count < suppObjsCount + 1)
            {
                string msg = string.Format("[{0}] section has invalid number of entries.", header);
                OnDcfValidationEvent(msg, header, DcfValidationError.SectionMissingEntries);
                suppObjsCount = (ushort)(keyList.Count - 1);
            }
            suppObjs = new SupportedObject[suppObjsCount];
            // Entries are collected here rather than by slot, so skipped entries leave no gaps and
            // the returned array can be shorter than the declared count.
            List<SupportedObject> found = new List<SupportedObject>(suppObjsCount);

            // prepare key values
            for (int i = 1; i <= suppObjsCount; i++)
            {
                IniKey key = keyList[i];
                // The key names must be the decimal sequence "1", "2", "3"… in file order. This
                // catches both wrong names and entries sorted out of order, for example "10"
                // placed before "2".
                if (key.Key != i.ToString()) // strict key values do not safeguard against
                //incorrectly sorted values.(problem with IniFile.CompareTo(...))
                {
                    string msg = string.Format("[{0}] section invalid key value or order, [{1}].", secSuppObjects.Name, key.Key);
                    OnDcfValidationEvent(msg, header, DcfValidationError.InvalidKeyValue);
                }
                // Stays 0 when parsing fails and a handler ignores the event; index 0 is then
                // treated as "no entry" and left out below.
                ushort entryIndex = 0;
                try
                {
                    // A failed parse of any of the three kinds below raises the same
                    // InvalidKeyValue event and keeps the original exception as its inner
                    // exception.
                    entryIndex = DictionaryEntryConverter.ParseUInt16(key.Value);
                }
                catch (ArgumentNullException x)
                {
                    string msg = string.Format("[{0}] section contains an invalid key value, [{1}={2}].", secSuppObjects.Name, key.Key, key.Value);
                    OnDcfValidationEvent(msg, header, DcfValidationError.InvalidKeyValue, x);
                }
                catch (FormatException x)
                {
                    string msg = string.Format("[{0}] section contains an invalid key value, [{1}={2}].", secSuppObjects.Name, key.Key, key.Value);
                    OnDcfValidationEvent(msg, header, DcfValidationError.InvalidKeyValue, x);
                }
                catch (OverflowException x)
                {
                    string msg = string.Format("[{0}] section contains an invalid key value, [{1}={2}].", secSuppObjects.Name, key.Key, key.Value);
                    OnDcfValidationEvent(msg, header, DcfValidationError.InvalidKeyValue, x);
                }
                // insert the object into the list
                if (entryIndex != 0)
                {
                    // The category is carried along so the built object can later be tagged as
                    // mandatory, optional or manufacturer.
                    found.Add(new SupportedObject(entryIndex, category));
                }
            }
            return found.ToArray();
        }

        private ushort GetSupportedObjectsCount(IniSection section)
        {
            IniKeyCollection lst = section.Keys;
            // The declared count must be the first key of the section, and its name must match
            // "SupportedObjects" exactly, case included.
            IniKey key = lst[0];
            if (key.Key != "SupportedObjects")
            {
                string msg = string.Format("[{0}] section invalid \"SupportedObjects\" key.", section.Name);
                OnDcfValidationEvent(msg, section.Name, DcfValidationError.InvalidKeyword);
            }
            // Returns 0 when the value cannot be parsed and a handler ignores the event, so the
            // calling section then yields no objects.
            ushort nrOfObjs = 0;
            try
            {
                nrOfObjs = DictionaryEntryConverter.ParseUInt16(key.Value);
            }
            catch (ArgumentNullException x)
            {
                string msg = string.Format("[{0}] section has invalid \"SupportedObjects\" key value, [{1}].", section.Name, key.Value);
                OnDcfValidationEvent(msg, section.Name, DcfValidationError.InvalidKeyValue, x);
            }
            catch (FormatException x)
            {
                string msg = string.Format("[{0}] section has invalid \"SupportedObjects\" key value, [{1}].", section.Name, key.Value);
                OnDcfValidationEvent(msg, section.Name, DcfValidationError.InvalidKeyValue, x);
            }
            catch (OverflowException x)
            {
                string msg = string.Format("[{0}] section has invalid \"SupportedObjects\" key value, [{1}].", section.Name, key.Value);
                OnDcfValidationEvent(msg, section.Name, DcfValidationError.InvalidKeyValue, x);
            }
            return nrOfObjs;
        }

        private DictionaryObjectCollection ExtractDictionaryObjects(IniFile iniFile,
                                                                    IEnumerable<SupportedObject> supportedObjects)
        {
            DictionaryObjectCollection objs = new DictionaryObjectCollection();
            foreach (SupportedObject suppObj in supportedObjects)
            {
                // Object sections are named by the index in uppercase hex with no prefix or
                // padding, for example index 0x1018 is looked up as [1018].
                IniSection sec = iniFile.GetSection(suppObj.Index.ToString("X"));
                if (sec == null)
                {
                    //handle error
                    string msg = string.Format("[Supported object {0} does not exist",
                                               suppObj.Index.ToString("X"));
                    // If a handler ignores this event, the listed object is simply left out of the
                    // collection.
                    OnDcfValidationEvent(msg,
                                         "[+" + suppObj.Index.ToString("X") + "]",
                                         DcfValidationError.MandatorySectionMissing);
                }
                else
                {
                    // A section with no ObjectType key is treated as a Var.
                    DictionaryObjectType type = GetIniSecObjectType(sec);
                    // check if the object code is within the defined ranges
                    // event for error and default to the type var
                    if (!Enum.IsDefined(typeof(DictionaryObjectType), type))
                    {
                        // on error raise event
                        if (ObjectDictionary.IsDefStruct((ushort)type))
                        {
                            // force the type to be a DefStruct
                            type = DictionaryObjectType.DefStruct;
                        }
                        else
                        {
                            string msg = string.Format("Object code within section [{0}] is not valid.",
                                                       sec.Name);
                            OnDcfValidationEvent(msg, sec.Name, DcfValidationError.InvalidObjectCode);
                        }
                    }

                    // Any type without a case here, including an ignored invalid code, produces no
                    // object. Each built object takes its category from the supported-objects list
                    // it was listed in.
                    switch (type)
                    {
                        case DictionaryObjectType.Var:
                            VarObject var = IniSecToVar(sec);
                            var.Category = suppObj.Category;
                            objs.Add(var);
                            break;
                        case DictionaryObjectType.Array:
                            ArrayObject aob = IniSecToArray(sec, iniFile);
                            aob.Category = suppObj.Category;
                            objs.Add(aob);
                            break;
                        case DictionaryObjectType.Record:
                        // DefStruct sections share the record path, so they also need SubNumber
                        // and sub-sections.
                        case DictionaryObjectType.DefStruct:
                            RecordObject rob = IniSecToRecord(sec, iniFile);
                            rob.Category = suppObj.Category;
                            objs.Add(rob);
                            break;
                        case DictionaryObjectType.Domain:
                            DomainObject domain = IniSecToDomain(sec);
                            domain.Category = suppObj.Category;
                            objs.Add(domain);
                            break;
                    }
                }
            }
            return objs;
        }

        private DictionaryObjectCollection ExtractDictionaryObjects(IniFile iniFile)
        {
            SupportedObject[] suppObjs = ExtractSuppObjList(iniFile);
            return ExtractDictionaryObjects(iniFile, suppObjs);
        }

        #region IniSec to DO methods

        private VarObject IniSecToVar(IniSection sec)
        {
            VarObject obj = new VarObject();
            // parse index and subindex
            const string delimiter = "sub";
            // Splitting on the characters of "sub" with a limit of 2 cuts at the first 's'. For
            // [1018sub2] this gives "1018" and "ub2", and trimming 's', 'u' and 'b' leaves "2".
            // Both parts are parsed as hex, so [1018sub1A] gives sub-index 26.
            string[] indices = sec.Name.Split(delimiter.ToCharArray(), 2);
            if (indices.Length == 1)
            {
                // A plain name such as [1018] sets only the index; SubIndex keeps its default.
                obj.Index = ushort.Parse(sec.Name, NumberStyles.AllowHexSpecifier);
            }
            else
            {
                obj.Index = ushort.Parse(indices[0], NumberStyles.AllowHexSpecifier);
                obj.SubIndex = byte.Parse(indices[1].TrimStart(delimiter.ToCharArray()), NumberStyles.AllowHexSpecifier);
            }
            // Undefined marks "no AccessType key seen" and is checked after the loop. An
            // unrecognised AccessType value maps to Unknown instead, so it does not trigger that
            // check.
            obj.AccessType = DictionaryEntryAccessType.Undefined;
            obj.ObjectType = DictionaryObjectType.Var;

            IniKeyCollection keys = sec.Keys;

            foreach (IniKey key in keys)
            {
                // Key names are matched without regard to case, and keys not listed here are
                // ignored without any event.
                switch (key.Key.ToLower())
                {
                    case "parametername":
                        obj.ParameterName = key.Value;
                        break;
                    case "denotation":
                        obj.Denotation = key.Value;
                        break;
                    case "datatype":
                        obj.DataType =
                            DictionaryEntryConverter.ParseUInt16(key.Value);
                        break;
                    case "defaultvalue":
                        obj.DefaultValue = key.Value;
                        break;
                    case "parametervalue":
                        obj.ParameterValue = key.Value;
                        break;
                    case "lowlimit":
                        obj.LowLimit = key.Value;
                        break;
                    case "highlimit":
                        obj.HighLimit = key.Value;
                        break;
                    case "accesstype":
                        obj.AccessType =
                            ConvertToAccessType(key.Value);
                        break;
                    case "pdomapping":
                        obj.PdoMapping =
                            DictionaryEntryConverter.ParseBool(key.Value);
                        break;
                    case "objflags":
                        obj.ObjFlags = (ObjectFlags)((int)DictionaryEntryConverter.ParseUInt32(key.Value));
                        break;
                    // SubNumber belongs only to array and record sections, so finding it in a
                    // variable section is reported as an error.
                    case "subnumber": // error
                        string msg = string.Format("Invalid keyword [SubNumber] in section [{0}].", sec.Name);
                        OnDcfValidationEvent(msg, sec.Name, DcfValidationError.EntryNotAllowed);
                        break;
                    default:
                        break;
                }
            }
            // set the default value for objects that inherit
            // their parameter values from the default values ...
            // when none are supplied in the DCF file
            if (obj.ParameterValue.Length == 0
                && obj.DefaultValue.Length != 0)
            {
                obj.ParameterValue = obj.DefaultValue;
            }

            // check for mandatory key/value pairs
            if (obj.AccessType == DictionaryEntryAccessType.Undefined)
            {
                string msg = string.Format("Access type specifier missing in section [{0}].", sec.Name);
                OnDcfValidationEvent(msg, sec.Name, DcfValidationError.MandatoryKeywordMissing);
            }
            return obj;
        }

        private ArrayObject IniSecToArray(IniSection sec, IniFile iniFile)
        {
            // Records whether a SubNumber key was present, since the parsed Capacity alone cannot
            // tell a missing key from a value of 0.
            string strSubNumber = string.Empty;

            ArrayObject obj = new ArrayObject();
            obj.Index = Convert.ToUInt16(ushort.Parse(sec.Name, NumberStyles.AllowHexSpecifier));
            obj.ObjectType = DictionaryObjectType.Array;
            IniKeyCollection keys = sec.Keys;
            foreach (IniKey key in keys)
            {
                switch (key.Key.ToLower())
                {
                    case "parametername":
                        obj.ParameterName = key.Value;
                        break;
                    case "denotation":
                        obj.Denotation = key.Value;
                        break;
                    case "subnumber":
                        // Capacity is the number of sub-sections that GetArraySubObjects will
                        // collect after this section.
                        obj.Capacity = DictionaryEntryConverter.ParseByte(key.Value);
                        strSubNumber = key.Value;
                        break;
                    case "objflags":
                        obj.ObjFlags = (ObjectFlags) ((int)DictionaryEntryConverter.ParseUInt32(key.Value));
                        break;
                    default:
                        break;
                }
            }
            // check for mandatory key/value pairs
            if (strSubNumber.Length == 0)
            {
                string msg = string.Format("Keyword SubNumber is missing from section [{0}].", sec.Name);
                OnDcfValidationEvent(msg, sec.Name, DcfValidationError.MandatoryKeywordMissing);
            }
            // get sub objects
            GetArraySubObjects(obj, iniFile);

            return obj;
        }

        private RecordObject IniSecToRecord(IniSection sec, IniFile iniFile)
        {
            string strSubNumber = string.Empty;

            RecordObject obj = new RecordObject();
            obj.Index = ushort.Parse(sec.Name, NumberStyles.AllowHexSpecifier);
            // The type is read again from the section rather than passed in, so a record keeps
            // whatever ObjectType value the file holds.
            DictionaryObjectType type = GetIniSecObjectType(sec);
            obj.ObjectType = type;
            IniKeyCollection keys = sec.Keys;
            foreach (IniKey key in keys)
            {
                switch (key.Key.ToLower())
                {
                    case "parametername":
                        obj.ParameterName = key.Value;
                        break;
                    case "denotation":
                        obj.Denotation = key.Value;
                        break;
                    case "subnumber":
                        obj.Capacity = DictionaryEntryConverter.ParseByte(key.Value);
                        strSubNumber = key.Value;
                        break;
                    case "objflags":
                        obj.ObjFlags = (ObjectFlags) ((int)DictionaryEntryConverter.ParseUInt32(key.Value));
                        break;
                    default:
                        break;
                }
            }

            // check for mandatory key/value pairs
            if (strSubNumber.Length == 0)
            {
                string msg = string.Format("Keyword SubNumber is missing from section [{0}].", sec.Name);
                OnDcfValidationEvent(msg, sec.Name, DcfValidationError.MandatoryKeywordMissing);
            }

            // get sub objects
            GetArraySubObjects(obj, iniFile);

            return obj;
        }

        /// <summary>
        /// Domains raise no validation events. A missing AccessType stays Undefined, and
        /// ParameterValue is not filled from DefaultValue.
        /// </summary>
        private static DomainObject IniSecToDomain(IniSection sec)
        {
            DomainObject obj = new DomainObject();
            obj.Index = ushort.Parse(sec.Name, NumberStyles.AllowHexSpecifier);
            obj.AccessType = DictionaryEntryAccessType.Undefined;
            obj.ObjectType = DictionaryObjectType.Domain;
            // Every domain gets this fixed Type value, whatever keys its section holds.
            obj.Type = 0x0f;

            IniKeyCollection keys = sec.Keys;

            foreach (IniKey key in keys)
            {
                switch (key.Key.ToLower())
                {
                    case "parametername":
                        obj.ParameterName = key.Value;
                        break;
                    case "denotation":
                        obj.Denotation = key.Value;
                        break;
                    case "accesstype":
                        obj.AccessType =
                            ConvertToAccessType(key.Value);
                        break;
                    case "defaultvalue":
                        obj.DefaultValue = key.Value;
                        break;
                    case "parametervalue":
                        obj.ParameterValue = key.Value;
                        break;
                    case "downloadfile":
                        obj.DownloadFile = key.Value;
                        break;
                    case "uploadfile":
                        obj.UploadFile = key.Value;
                        break;
                    case "objflags":
                        obj.ObjFlags = (ObjectFlags) ((int)DictionaryEntryConverter.ParseUInt32(key.Value));
                        break;
                    default:
                        break;
                }
            }
            return obj;
        }

        /// <summary>
        /// Walks the sections in file order. Once the parent section, for example [1600], has been
        /// seen, each following section must start with "1600" until Capacity sub-sections are
        /// collected. Example: Capacity 3 with [1600], [1600sub0], [1600sub1], [1600sub2] sets the
        /// flag at [1600], counts 1, 2 and 3 on the sub-sections, and stops.
        /// </summary>
        private void GetArraySubObjects(ArrayObject obj, IniFile iniFile)
        {
            // find the sub objects
            string secPrefix = obj.Index.ToString("X");
            bool foundPrefix = false;
            uint i = 0;
            foreach (IniSection s in iniFile.Sections)
            {
                // The flag is tested before it is set below, so the parent section itself is never
                // parsed as a sub-object.
                if (true == foundPrefix)
                {
                    if (s.Name.StartsWith(secPrefix)) // add an entry in object collection
                    {
                        VarObject var = IniSecToVar(s);
                        // Sub-index 0 is expected to have data type 0x05. This is a Warning:
                        // without handlers it is only logged at debug level, but with handlers
                        // attached it still throws unless ignored.
                        if ((var.SubIndex == 0) && (var.DataType != 0x05))
                        {
                            string msg = string.Format("Sub index 0 of structured object [{0}] does not have the proper data type.", secPrefix);
                            DcfException ex = new DcfException(msg, secPrefix, DcfValidationError.StructuredObjectIndexZeroDataType);
                            OnDcfValidationEvent(new DcfValidationEventArgs(ex, DcfValidationSeverity.Warning));
                        }

                        // A record is cast so that RecordObject's own Add is used for its entries
                        // instead of the array's Add.
                        if (obj is RecordObject)
                        {
                            ((RecordObject) obj).Add(var);
                        }
                        else
                        {
                            obj.Add(var);
                        }
                        i++;
                    }
                    else // invalid sub index section
                    {
                        string msg = string.Format("Invalid sub-element, [{0}] in section [{1}].", s.Name, secPrefix);
                        // Thrown directly rather than through the validation event, so no handler
                        // can suppress a foreign section that appears before all sub-sections are
                        // found.
                        throw new DcfException(msg);
                    }
                }

                // This check runs for every section, before the flag is set. With a Capacity of 0
                // the loop stops at the very first section, and the missing-sub-objects event
                // below is raised. If the file ends first, fewer than Capacity entries are kept
                // and no event is raised.
                if (i == obj.Capacity) // all sub elements were found
                {
                    break;
                }
                if (s.Name == secPrefix)
                {
                    foundPrefix = true;
                }
            }

            // Reached when the loop stopped or the file ended before a section named exactly like
            // the prefix was seen.
            if (foundPrefix == false)
            {
                string msg = string.Format("Sub objects are missing from section [{0}].", secPrefix);
                OnDcfValidationEvent(msg, obj.Index.ToString("X"), DcfValidationError.MandatorySectionMissing);
                return;
            }

            // Entry 0 needs either a ParameterValue or a DefaultValue. Because IniSecToVar already
            // copies the default into the parameter value, this fires only when both were empty.
            if ((obj[0].ParameterValue.Length == 0)
                && (obj[0].DefaultValue.Length == 0))
            {
                string msg = string.Format("Mandatory entry (ParameterValue) is missing from object [{0}].", secPrefix);
                DcfException exp = new DcfException(msg, secPrefix, DcfValidationError.StructuredObjectIndexZeroParameterValue);
                OnDcfValidationEvent(new DcfValidationEventArgs(exp, DcfValidationSeverity.Warning));
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Only a key named exactly "ObjectType", case included, is recognised, and the first one
        /// found wins. The parsed number is cast without a range check; the caller validates it.
        /// </summary>
        private static DictionaryObjectType GetIniSecObjectType(IniSection sec)
        {
            IniKeyCollection keysCollection = sec.Keys;
            DictionaryObjectType type = DictionaryObjectType.Var;
            // look for [ObjectType] key
            foreach (IniKey key in keysCollection)
            {
                if (key.Key == "ObjectType")
                {
                    type = (DictionaryObjectType)((int)DictionaryEntryConverter.ParseUInt32(key.Value));
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Matching ignores case. Any other string, including an empty one, maps to Unknown, which
        /// is different from the Undefined marker used for a missing key.
        /// </summary>
        private static DictionaryEntryAccessType ConvertToAccessType(string type)
        {
            type = type.ToLower();
            DictionaryEntryAccessType accType;
            switch (type)
            {
                case "rw":
                    accType = DictionaryEntryAccessType.ReadWrite;
                    break;
                case "ro":
                    accType = DictionaryEntryAccessType.ReadOnly;
                    break;
                case "const":
                    accType = DictionaryEntryAccessType.Constant;
                    break;
                case "rwr":
                    accType = DictionaryEntryAccessType.ReadWriteOnProcessInput;
                    break;
                case "rww":
                    accType = DictionaryEntryAccessType.ReadWriteOnProcessOutput;
                    break;
                case "wo":
                    accType = DictionaryEntryAccessType.WriteOnly;
                    break;
                default:
                    accType = DictionaryEntryAccessType.Unknown;
                    break;
            }
            return accType;
        }

        #endregion
        #endregion
        #endregion
        #region Event handling

        /// <summary>
        /// Null while no handler is attached. That is what makes OnDcfValidationEvent fall back to
        /// throwing errors and logging warnings.
        /// </summary>
        private EventHandler<DcfValidationEventArgs> validationEventHandlers;

        private void OnDcfValidationEvent(string message, string section, DcfValidationError error)
        {
            DcfException x = new DcfException(message, section, error);
            DcfValidationEventArgs arg = new DcfValidationEventArgs(x, DcfValidationSeverity.Error);
            OnDcfValidationEvent(arg);
        }

        /// <summary>
        /// Used where a parse exception caused the problem, so the original exception stays
        /// available as the inner exception.
        /// </summary>
        private void OnDcfValidationEvent(string message, string section,
                                          DcfValidationError error, Exception innerException)
        {
            DcfException x = new DcfException(message, section, error, innerException);
            DcfValidationEventArgs arg = new DcfValidationEventArgs(x, DcfValidationSeverity.Error);
            OnDcfValidationEvent(arg);
        }

        private void OnDcfValidationEvent(DcfValidationEventArgs e)
        {
            // With any handler attached, every event is thrown, warnings included, unless a
            // handler sets IgnoreEvent.
            if (validationEventHandlers != null)
            {
                validationEventHandlers(this, e);
                if (!e.IgnoreEvent)
                {
                    throw e.Exception;
                }
            }
            else
            {
                // Without handlers, only the severity decides: errors are thrown, and anything
                // else is written to the debug log when debug logging is on.
                if (e.Severity == DcfValidationSeverity.Error)
                {
                    throw e.Exception;
                }
                else if (log.IsDebugEnabled)
                {
                    log.Debug(e.Exception.Message);
                }
            }
        }

        /// <summary>
        /// Notifies the handlers that a validation event has occurred.
        /// </summary>
        /// <remarks>
        /// These events are either errors or warnings. The errors are generated when the object
        /// dictionary encounters values that are outside the specified valid range.  These 
        /// exceptions are thrown by default when the event is not handled.
        /// If the handler sets DcfValidationEventArgs.IgnoreEvent to true, the validation of the 
        /// entry is bypassed and no exception is thrown.
        /// Warning events are generated when the values in the object dictionary may contain errors
        /// but not be outside of the specified valid (mandatory) range.
        /// Warnings are set as the default events where it is not possible to discern between
        /// warnings and errors.
        /// </remarks>
        public event EventHandler<DcfValidationEventArgs> ValidationEvent
        {
            // Adds the handler without a lock. The combined delegate is stored only if the field
            // still holds the value read; if another thread changed it meanwhile, the loop retries
            // with the newer list.
            add
            {
                EventHandler<DcfValidationEventArgs> n1hce1, n1hce2; // original and modified handlercollections
                n1hce1 = this.validationEventHandlers;
                do
                {
                    n1hce2 = n1hce1;
                    EventHandler<DcfValidationEventArgs> n1hce3 = (EventHandler<DcfValidationEventArgs>)Delegate.Combine(n1hce2, value);
                    n1hce1 = Interlocked.CompareExchange<EventHandler<DcfValidationEventArgs>>(ref validationEventHandlers, n1hce3, n1hce2);
                } while (n1hce1 != n1hce2);
            }
            // Same compare-and-swap retry as in add, using Delegate.Remove. Removing the last
            // handler leaves the field null, which brings back the throw-or-log behaviour.
            remove
            {
                EventHandler<DcfValidationEventArgs> n1hce1, n1hce2; // original and modified handlercollections
                n1hce1 = this.validationEventHandlers;
                do
                {
                    n1hce2 = n1hce1;
                    EventHandler<DcfValidationEventArgs> n1hce3 = (EventHandler<DcfValidationEventArgs>)Delegate.Remove(n1hce2, value);
                    n1hce1 = Interlocked.CompareExchange<EventHandler<DcfValidationEventArgs>>(ref validationEventHandlers, n1hce3, n1hce2);
                } while (n1hce1 != n1hce2);
            }
        }
        #endregion

    }
}
