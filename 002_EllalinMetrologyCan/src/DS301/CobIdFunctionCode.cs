/*
 * Function codes of CANopen COB-IDs; the code sits above the 7-bit node ID, so Tpdo1 (0x3) starts
 * at 0x180.
 */
#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// CAN Device COB-ID Function Codes
    /// </summary>
    public enum CobIdFunctionCode
    {
        Invalid = 0,
        Emergency = 0x1,
        Tpdo1 = 0x3,
        Rpdo1 = 0x4,
        Tpdo2 = 0x5,
        Rpdo2 = 0x6,
        Tpdo3 = 0x7,
        Rpdo3 = 0x8,
        Tpdo4 = 0x9,
        Rpdo4 = 0xA,
    }
}
