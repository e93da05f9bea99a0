/*
 * Two axis kinds; LiftPin carries a DisplayName label for showing.
 */
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Motion.Acs
{
    public enum AcsAxisType
    {
        Motion = 0,
        [DisplayName("Lift Pin")]
        LiftPin
    }
}
