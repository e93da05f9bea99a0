/*
 * Kinds of DCF validation failure with fixed codes: None is 0, and the failure kinds run
 * consecutively from Generic at 1 to InvalidObjectCode at 13.
 */
namespace Ellalin.Metrology.Can.Dcf
{
    public enum DcfValidationError
    {
        None         = 0,
        Generic      = 1,
        MandatoryKeywordMissing = 2,
        MandatorySectionMissing = 3,
        SectionMissingEntries = 4,
        InvalidKeyword = 5,
        InvalidKeyValue = 6,
        EntryNotAllowed = 7,
        PdoMappingSize = 8,
        StructuredObjectIndexZeroDataType = 9,
        StructuredObjectIndexZeroParameterValue = 10,
        UnknownKeyword = 11,
        InvalidPdoMappingEntry = 12,
        InvalidObjectCode = 13,
    }
}
