/*
 * None is 0, then each odd factor counts up by one, so Three is 1 and Thirteen is 6.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum SubNyquistFactor
    {
        None = 0,
        Three,
        Five,
        Seven,
        Nine,
        Eleven,
        Thirteen
    }
}
