/*
 * Two-valued edge choice with implicit values; Falling is 0, so an unset value selects it.
 */
namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    public enum TriggerEdge
    {
        Falling = 0,
        Rising,
    }
}
