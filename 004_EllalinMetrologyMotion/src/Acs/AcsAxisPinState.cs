/*
 * Pin states, with None at zero; later members count upward implicitly.
 */
namespace Ellalin.Metrology.Motion.Acs
{
    public enum AcsAxisPinState
    {
        None = 0,
        NotInPosition,
        Lowered,
        Raised,
        Invalid,
        Midpoint
    }
}
