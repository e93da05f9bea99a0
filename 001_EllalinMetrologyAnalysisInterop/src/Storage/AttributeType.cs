/*
 * Type codes for stored attributes, from numbers to strings, units, windows, property bags and
 * time stamps, with fixed numeric values.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public enum AttributeType
    {
        /// <summary>
        /// A default-initialized AttributeType reads as Missing.
        /// </summary>
        Missing = 0,
        Signed8BitInteger = 1,
        Signed16BitInteger = 2,
        Signed32BitInteger = 3,
        Unsigned8BitInteger = 5,
        Unsigned16BitInteger = 6,
        Unsigned32BitInteger = 7,
        SinglePrecisionFloatingPoint = 9,
        DoublePrecisionFloatingPoint = 10,
        AsciiString = 11,
        Utf16String = 12,
        UnitNumberType = 13,
        Window2DType = 14,
        PropertyBagType = 15,
        TimeDate = 16
    }
}
