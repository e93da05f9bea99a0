/*
 * Numbers eight axes from X at zero through D at seven.
 */
namespace Ellalin.Metrology.Motion.Acs
{
    public enum AcsAxisId
    {
        X = 0,
        Y = 1,
        Z = 2,
        T = 3,
        A = 4,
        B = 5,
        C = 6,
        D = 7
    }
}
