#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Bit flags that can be applied to a CAN Device.
    /// </summary>
    [Flags]
    public enum ObjectFlags
    {
        RefuseWriteOnDownload = 0x001, // Refuse write on SDO or NMT download command.
        RefuseReadOnScan = 0x002 // Refuse read on SDO or NMT upload command.
    }
}
