#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Applicable DictionaryEntry object types.
    /// </summary>
    public enum DictionaryObjectType
    {
        Null = 0x00, // Null
        Domain = 0x02, // Domain
        DefType = 0x05, // Definition type
        DefStruct = 0x06, // Definition structure
        Var = 0x07, // Variable
        Array = 0x08, // Array
        Record = 0x09 // Record
    }
}
