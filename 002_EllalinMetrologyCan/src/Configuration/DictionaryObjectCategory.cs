#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// DictionaryEntry category.
    /// </summary>
    public enum DictionaryObjectCategory
    {
        Unknown = 0, // Not specified
        Mandatory = 1, // Mandatory
        Optional = 2, // Optional
        Manufacturer = 3 // Manufacturer
    }
}
