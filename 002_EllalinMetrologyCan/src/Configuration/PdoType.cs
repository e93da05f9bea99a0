/*
 * Direction of a PDO; None is 0 and so the default value.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    public enum PdoType
    {
        None = 0,
        Transmission,
        Receive,
    }
}
