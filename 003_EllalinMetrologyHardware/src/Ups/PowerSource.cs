/*
 * None is 0 and so the default, and AC and Battery follow as 1 and 2.
 */
namespace Ellalin.Metrology.Hardware.Ups
{
    public enum PowerSource
    {
        None = 0,
        AC,
        Battery
    }
}
