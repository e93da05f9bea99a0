/*
 * Turns an ObjectDictionary into an IniSectionCollection laid out as configuration-file sections.
 * ODToIniSections handles the Mandatory, Optional and Manufacturer categories in that order. Each
 * category gets a section listing its supported indices, followed by one or more sections per
 * object, built by a converter chosen by the object's runtime type. Array and record objects
 * produce a main section plus one section per sub-element. Optional string keys are omitted when
 * empty and ObjFlags when zero. All members are static.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Can.Dcf
{
    /// <summary>
    /// This class is not intended to be instantiated.
    /// </summary>
	public sealed class ObjectDictionaryIniFileConverter
	{
        /// <summary>
        /// Private constructor to enforce the class is not instantiable.
        /// </summary>
        private ObjectDictionaryIniFileConverter()
        {
        }

        #region Object Dictionary Methods

        /// <summary>
        /// Converts the specified <see cref="ObjectDictionary"/> into an <see cref="IniSectionCollection"/> object.
        /// </summary>
		public static IniSectionCollection ODToIniSections(ObjectDictionary od)
		{
			// The order of these three calls fixes the order of the categories in the output.
			IniSectionCollection iniSections = new IniSectionCollection();

			iniSections.AddRange(ODToCategoryIniSections(od, DictionaryObjectCategory.Mandatory));
			iniSections.AddRange(ODToCategoryIniSections(od, DictionaryObjectCategory.Optional));
			iniSections.AddRange(ODToCategoryIniSections(od, DictionaryObjectCategory.Manufacturer));

			return iniSections;
		}

        /// <summary>
        /// Converts the specified <see cref="ObjectDictionary"/>'s <see cref="DictionaryObject"/>s considered to be in the indicated category.
        /// </summary>
		private static IniSectionCollection ODToCategoryIniSections(ObjectDictionary od, DictionaryObjectCategory category)
		{
			IniSectionCollection iniSections = new IniSectionCollection();
			// The listing section is named after the category plus "Objects", for example
			// "OptionalObjects". It holds a SupportedObjects count followed by keys numbered from
			// 1.
			IniSection commentSec = new IniSection(category + "Objects", String.Empty);
			UInt16[] suppObjs = od.GetSupportedObjects(category);
			commentSec.AddKey("SupportedObjects", suppObjs.Length.ToString());

			// Keys run from 1 to Length while the array is zero-based, hence i - 1: with two
			// objects, key "1" holds suppObjs[0] and key "2" holds suppObjs[1]. An empty array
			// leaves only SupportedObjects with the value 0.
			for (int i = 1; i <= suppObjs.Length; i++)
			{
				commentSec.AddKey(i.ToString(), DictionaryEntryConverter.ToString(suppObjs[i - 1]));
			}
			iniSections.Add(commentSec);
			// The object sections follow the listing section. GetCategorySections asks the
			// dictionary for the same category's indices again.
			iniSections.AddRange(GetCategorySections(od, category));
			return iniSections;
		}

        /// <summary>
        /// Gets the collection of <see cref="IniSection"/>s representing the objects in the specified category.
        /// </summary>
		private static IniSectionCollection GetCategorySections(ObjectDictionary od, DictionaryObjectCategory category)
		{
			UInt16[] supportedObjs = od.GetSupportedObjects(category);
			IniSectionCollection optionalObjsIniSections = new IniSectionCollection();
			foreach (UInt16 index in supportedObjs)
			{
				// The first matching test wins. A VarObject always comes first. Arrays and records
				// also need the matching ObjectType. A RecordObject with another ObjectType is
				// still written if IsDefStruct accepts that type. An object matching none of the
				// tests adds no section.
				DictionaryObject dictObj = od[index];
				VarObject varObj = dictObj as VarObject;
				ArrayObject arrayObj = dictObj as ArrayObject;
				RecordObject recordObj = dictObj as RecordObject;
				DomainObject domainObj = dictObj as DomainObject;
				if (varObj != null)
				{
					optionalObjsIniSections.Add(VarToIniSec(varObj, false));
				}
				else if (dictObj.ObjectType == DictionaryObjectType.Array && arrayObj != null)
				{
					optionalObjsIniSections.AddRange(ArrayToIniSections(arrayObj));
				}
				else if (dictObj.ObjectType == DictionaryObjectType.Record && recordObj != null)
				{
					optionalObjsIniSections.AddRange(RecordToIniSections(recordObj));
				}
				else if (domainObj != null)
				{
					optionalObjsIniSections.Add(DomainToIniSec(domainObj));
				}
				else if (recordObj != null && ObjectDictionary.IsDefStruct((UInt16)dictObj.ObjectType))
				{
					optionalObjsIniSections.AddRange(RecordToIniSections(recordObj));
				}
			} //foreach (UInt16 index in supportedObjs)
			return optionalObjsIniSections;
		}

		#endregion

		#region Object Conversion Methods

		/// <summary>
		/// Converts the supplied VarObject into an IniSection object.
		/// </summary>
		private static IniSection VarToIniSec(VarObject var, Boolean subObject)
		{            
			// The section name is the index in uppercase hex with no prefix, so 0x1018 gives
			// "1018". A sub-element appends "sub" and its hex sub-index, for example "1018sub2".
			string sectionName = var.Index.ToString("X");
			if (subObject)
				sectionName += "sub" + var.SubIndex.ToString("X");
			IniSection iniSec = new IniSection(sectionName, String.Empty);
			if (var.ParameterName.Length != 0)
                iniSec.AddKey("ParameterName", var.ParameterName);
            if (var.Denotation.Length != 0)
                iniSec.AddKey("Denotation", var.Denotation);
			// ObjectType and DataType are always written; most other keys appear only when they
			// have content.
			UInt32 objectType = (UInt32)var.ObjectType;           
			iniSec.AddKey("ObjectType", DictionaryEntryConverter.ToString(objectType));
			iniSec.AddKey("DataType", DictionaryEntryConverter.ToString(var.DataType));
			// Undefined and Unknown access types are left out; any other value is written as the
			// text of its Description attribute.
			if (var.AccessType != DictionaryEntryAccessType.Undefined && var.AccessType != DictionaryEntryAccessType.Unknown)
				iniSec.AddKey("AccessType", DescriptionAttributeAccessor.GetDescription(var.AccessType));
            if (var.DefaultValue.Length != 0)
                iniSec.AddKey("DefaultValue", var.DefaultValue);
			// PDOMapping is written only when true, so its value is always "1".
			if (var.PdoMapping)
				iniSec.AddKey("PDOMapping", Convert.ToUInt16(var.PdoMapping).ToString());
			if (var.LowLimit.Length != 0)
                iniSec.AddKey("LowLimit", var.LowLimit);
			if (var.HighLimit.Length != 0)
                iniSec.AddKey("HighLimit", var.HighLimit);
			if (var.ParameterValue.Length != 0)
                iniSec.AddKey("ParameterValue", var.ParameterValue);
			// The flags are written as their numeric value and only when non-zero.
			UInt32 objFlags = (UInt32)var.ObjFlags;
			if (objFlags != 0)
				iniSec.AddKey("ObjFlags", DictionaryEntryConverter.ToString(objFlags));
			return iniSec;
		}

        /// <summary>
        /// Converts the supplied ArrayObject into an IniSectionCollection object.
        /// </summary>
		private static IniSectionCollection ArrayToIniSections(ArrayObject array)
		{
			IniSectionCollection iniSecs = new IniSectionCollection();
			// The array's own section goes into the collection before its sub-element sections. It
			// holds SubNumber, the names, ObjectType and flags, but no DataType or AccessType.
			IniSection arSec = new IniSection(array.Index.ToString("X"), String.Empty);
			iniSecs.Add(arSec);

            arSec.AddKey("SubNumber", array.SubNumber.ToString());
            if (array.ParameterName.Length != 0)
                arSec.AddKey("ParameterName", array.ParameterName);
            if (array.Denotation.Length != 0)
                arSec.AddKey("Denotation", array.Denotation);
            UInt32 objectType = (UInt32)array.ObjectType;
			arSec.AddKey("ObjectType", DictionaryEntryConverter.ToString(objectType));
			UInt32 objFlags = (UInt32)array.ObjFlags;
			if (objFlags != 0)
				arSec.AddKey("ObjFlags", DictionaryEntryConverter.ToString(objFlags));
            IniSection iniElemSec;
            // Each sub-element goes through VarToIniSec with subObject true, so its section name
            // gets the "sub" suffix. Because foreach casts to VarObject, any element of another
            // type would throw InvalidCastException.
            foreach (VarObject varObj in array.SubElements)
            {
                iniElemSec = VarToIniSec(varObj, true);
                iniSecs.Add(iniElemSec);
            }

            return iniSecs;
		}

        /// <summary>
        /// Converts the supplied RecordObject into an IniSectionCollection object.
        /// </summary>
		private static IniSectionCollection RecordToIniSections(RecordObject record)
		{
			IniSectionCollection iniSecs = new IniSectionCollection();

			// Records use the same layout as arrays: a main section first, then one section per
			// sub-element in SubElements order.
			IniSection recSec = new IniSection(record.Index.ToString("X"), String.Empty);
			iniSecs.Add(recSec);

            recSec.AddKey("SubNumber", record.SubNumber.ToString());
            if (record.ParameterName.Length != 0)
                recSec.AddKey("ParameterName", record.ParameterName);
            if (record.Denotation.Length != 0)
                recSec.AddKey("Denotation", record.Denotation);
            UInt32 objectType = (UInt32)record.ObjectType;           
			recSec.AddKey("ObjectType", DictionaryEntryConverter.ToString(objectType));
			UInt32 objFlags = (UInt32)record.ObjFlags;
			if (objFlags != 0)
				recSec.AddKey("ObjFlags", DictionaryEntryConverter.ToString(objFlags));
            
			IniSection iniSubElemSec;
            foreach (VarObject subVarObj in record.SubElements)
            {
                iniSubElemSec = VarToIniSec(subVarObj, true);
                iniSecs.Add(iniSubElemSec);
            }
            
			return iniSecs;
		}

        /// <summary>
        /// Converts the supplied DomainObject into an IniSection object.
        /// </summary>
		private static IniSection DomainToIniSec(DomainObject domain)
		{
			// A domain becomes a single section named by its index with no sub-index suffix; its
			// DataType comes from domain.Type.
			IniSection iniSec = new IniSection(domain.Index.ToString("X"), String.Empty);
            if (domain.ParameterName.Length != 0)
                iniSec.AddKey("ParameterName", domain.ParameterName);
            if (domain.Denotation.Length != 0)
                iniSec.AddKey("Denotation", domain.Denotation);
            UInt32 objectType = (UInt32)domain.ObjectType;
			iniSec.AddKey("ObjectType", DictionaryEntryConverter.ToString(objectType));
			iniSec.AddKey("DataType", DictionaryEntryConverter.ToString(domain.Type));
			if (domain.AccessType != DictionaryEntryAccessType.Undefined && domain.AccessType != DictionaryEntryAccessType.Unknown)
				iniSec.AddKey("AccessType", DescriptionAttributeAccessor.GetDescription(domain.AccessType));
			if (domain.DefaultValue.Length != 0)
				iniSec.AddKey("DefaultValue", domain.DefaultValue);
			// Unlike the other string keys, ParameterValue is checked with IsNullOrEmpty, so a
			// null value is skipped instead of having its Length read.
			if (!String.IsNullOrEmpty(domain.ParameterValue))
				iniSec.AddKey("ParameterValue", domain.ParameterValue);
			// Only domain sections carry DownloadFile and UploadFile keys, each written only when
			// non-empty.
			if (domain.DownloadFile.Length != 0)
				iniSec.AddKey("DownloadFile", domain.DownloadFile);
			if (domain.UploadFile.Length != 0)
				iniSec.AddKey("UploadFile", domain.UploadFile);
			UInt32 objFlags = (UInt32)domain.ObjFlags;
			if (objFlags != 0)
				iniSec.AddKey("ObjFlags", DictionaryEntryConverter.ToString(objFlags));
			return iniSec;
		}

		#endregion
	}    
}
