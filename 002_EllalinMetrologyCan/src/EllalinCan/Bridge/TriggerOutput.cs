/*
 * Two-valued output choice with implicit values, Lvds 0 and RS422 1; an unset value selects Lvds.
 */
namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    public enum TriggerOutput
    {
        Lvds,
        RS422
    }
}
