using DictionaryIndex = System.UInt16;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// The object dictionary contains all of the objects for a device. The objects are classified based on the
    /// record position in the dictionary as described in DS301.  The record is classified based on the CanIndex
    /// defined in the device class.
    /// </summary>
    [System.CLSCompliant(false)]
    public static class DictionaryEntryCategory
    {
        #region Communication profile indices
        public const DictionaryIndex RPdoCommunicationStartIndex       = 0x1400;
        public const DictionaryIndex RPdoCommunicationEndIndex         = 0x15FF;
        public const DictionaryIndex TPdoCommunicationStartIndex       = 0x1800;
        public const DictionaryIndex TPdoCommunicationEndIndex         = 0x19FF;
        public const DictionaryIndex TPdoMapRecordEndIndex             = 0x1BFF;
        public const DictionaryIndex CommunicationProfileStartIndex    = 0x1000;
        public const DictionaryIndex CommunicationProfileEndIndex      = 0x1FFF;
        #endregion Communication profile indices

        #region Standardized profile indices
        public const DictionaryIndex StandardizedProfileStartIndex     = 0x6000;
        public const DictionaryIndex StandardizedProfileEndIndex       = 0x9FFF;
        #endregion Standardized profile indices

        #region SDO record indices
        public const DictionaryIndex SdoStartIndex                     = 0x1200;
        public const DictionaryIndex SdoServerEndIndex                 = 0x127F;
        public const DictionaryIndex SdoEndIndex                       = 0x12FF;
        #endregion SDO record indices

        #region Communication profile classifications
        /// <summary>
        /// Communication profile area is defined between indices 0x1000 through 0x1FFF with some exceptions.
        /// Returns true if the supplied index is in this list, else false.
        /// </summary>
        public static bool IsNormalCommunicationRecordIndex(DictionaryIndex index)
        {
            if ((CommunicationProfileStartIndex <= index && index < RPdoCommunicationStartIndex) ||
                (TPdoMapRecordEndIndex < index && index <= CommunicationProfileEndIndex))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true if the supplied index is a PDO record type, else false.
        /// </summary>
        public static bool IsPdoRecordIndex(DictionaryIndex index)
        {
            if (RPdoCommunicationStartIndex <= index && index <= TPdoMapRecordEndIndex)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns true if the supplied index is a PDO communication record type, else false.
        /// </summary>
        public static bool IsPdoCommunicationRecordIndex(DictionaryIndex index)
        {
            if (IsRPdoCommunicationRecordIndex(index) || IsTPdoCommunicationRecordIndex(index))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns true if the supplied index is an RPDO communication record type, else false.
        /// </summary>
        public static bool IsRPdoCommunicationRecordIndex(DictionaryIndex index)
        {
            if (RPdoCommunicationStartIndex <= index && index <= RPdoCommunicationEndIndex)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns true if the supplied index is a TPDO communication record type, else false.
        /// </summary>
        public static bool IsTPdoCommunicationRecordIndex(DictionaryIndex index)
        {
            if (TPdoCommunicationStartIndex <= index && index <= TPdoCommunicationEndIndex)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns true if the supplied index is a PDO map record type, else false.
        /// </summary>
        public static bool IsPdoMapRecordIndex(DictionaryIndex index)
        {
            if (IsRPdoMapRecordIndex(index) || IsTPdoMapRecordIndex(index))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns true if the supplied index is an RPDO map record type, else false.
        /// </summary>
        public static bool IsRPdoMapRecordIndex(DictionaryIndex index)
        {
            if (RPdoCommunicationEndIndex < index && index < TPdoCommunicationStartIndex)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns true if the supplied index is an TPDO map record type, else false.
        /// </summary>
        public static bool IsTPdoMapRecordIndex(DictionaryIndex index)
        {
            if (TPdoCommunicationEndIndex < index && index <= TPdoMapRecordEndIndex)
                return true;
            else
                return false;
        }
        #endregion Communication profile classifications

        #region Manufacturer Specific profile classifications
        /// <summary>
        /// Returns true if the supplied index is a communications profile record type, else false.
        /// </summary>
        public static bool IsCommunicationRecordIndex(DictionaryIndex index)
        {
            if (CommunicationProfileStartIndex <= index && index <= CommunicationProfileEndIndex)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true if the supplied index is a manufacturer specific profile record type, else false.
        /// </summary>
        public static bool IsManufacturerSpecificRecordIndex(DictionaryIndex index)
        {
            if (CommunicationProfileEndIndex < index && index < StandardizedProfileStartIndex)
                return true;
            else
                return false;
        }
        #endregion Manufacturer Specific profile classifications

        #region Standardized profile classifications
        /// <summary>
        /// Returns true if the supplied index is a standardized profile record type, else false.
        /// </summary>
        public static bool IsStandardizedRecordIndex(DictionaryIndex index)
        {
            if (StandardizedProfileStartIndex <= index && index <= StandardizedProfileEndIndex)
                return true;
            else
                return false;
        }
        #endregion Standardized profile classifications

        #region SDO
        /// <summary>
        /// Returns true if the supplied index is a SDO server profile record type, else false.
        /// </summary>
        public static bool IsSdoServerRecordIndex(DictionaryIndex index)
        {
            if (SdoStartIndex <= index && index <= SdoServerEndIndex)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true if the supplied index is a SDO client profile record type, else false.
        /// </summary>
        public static bool IsSdoClientRecordIndex(DictionaryIndex index)
        {
            if (SdoServerEndIndex < index && index <= SdoEndIndex)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true if the supplied index is a SDO record type, else false.
        /// </summary>
        public static bool IsSdoRecordIndex(DictionaryIndex index)
        {
            if (SdoStartIndex <= index && index <= SdoEndIndex)
                return true;
            else
                return false;
        }
        #endregion SDO

        #region classification compounds
        /// <summary>
        /// Returns true if the supplied index is a manufacturer profile or a standardized profile space record type, else false.
        /// </summary>
        public static bool IsManufacturerOrStandardized(DictionaryIndex index)
        {
            if (IsManufacturerSpecificRecordIndex(index) || IsStandardizedRecordIndex(index))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true if the supplied index is a manufacturer profile or a communications profile space record type, else false.
        /// </summary>
        public static bool IsManufacturerOrCommunication(DictionaryIndex index)
        {
            if (IsManufacturerSpecificRecordIndex(index) || IsCommunicationRecordIndex(index))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true if the supplied index is a standardized profile or a communications profile space record type, else false.
        /// </summary>
        public static bool IsStandardizedOrCommunication(DictionaryIndex index)
        {
            if (IsStandardizedRecordIndex(index) || IsCommunicationRecordIndex(index))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true if the supplied index is an invalid category record type, else false.
        /// </summary>
        public static bool IsNone(DictionaryIndex index)
        {
            // Cannot perform check (index < 0) since DictionaryIndex is UInt16.
            if (index > StandardizedProfileEndIndex)
                return true;
            else
                return false;
        }
        #endregion Category compounds
    }
}
