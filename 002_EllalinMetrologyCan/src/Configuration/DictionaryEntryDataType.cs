/*
 * Numeric codes for object dictionary entry data types, each value given explicitly in hex. The
 * numbering has gaps, such as 0x000B to 0x000E and 0x0013, so casting an arbitrary int can yield
 * an unnamed value.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    public enum DictionaryEntryDataType : int
    {
        Undefined = 0x0000,
        Boolean = 0x0001,
        Integer8 = 0x0002,
        Integer16 = 0x0003,
        Integer32 = 0x0004,
        Unsigned8 = 0x0005,
        Unsigned16 = 0x0006,
        Unsigned32 = 0x0007,
        Real32 = 0x0008,
        VisibleString = 0x0009,
        OctetString = 0x000A,
        Domain = 0x000F,
        Integer24 = 0x0010,
        Real64 = 0x0011,
        Integer40 = 0x0012,
        Integer56 = 0x0014,
        Integer64 = 0x0015,
        Unsigned24 = 0x0016,
        Unsigned40 = 0x0018,
        Unsigned48 = 0x0019,
        Unsigned56 = 0x001A,
        Unsigned64 = 0x001B,
    }
}
