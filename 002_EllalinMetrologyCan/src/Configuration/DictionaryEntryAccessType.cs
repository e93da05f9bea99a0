#region Using Directives

using System.ComponentModel;

#endregion

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Rights that can be set on a CAN Device.
    /// </summary>
    public enum DictionaryEntryAccessType
    {
        [Description("Undefined")] Undefined = 0,

        [Description("Unknown")] Unknown,

        // typically read and write
        [Description("rw")] ReadWrite,

        // typically write only
        [Description("wo")] WriteOnly,

        // typically read only
        [Description("ro")] ReadOnly,

        [Description("const")] Constant,

        [Description("rwr")] ReadWriteOnProcessInput,

        [Description("rww")] ReadWriteOnProcessOutput
    }
}
