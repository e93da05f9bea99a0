/*
 * The other half of DefaultMotion: Clone, which ICloneable.Clone forwards to. The copy drives the
 * same axis objects with the same axis types, with its own move state and event subscribers.
 */
namespace Ellalin.Metrology.Motion
{
    using Interfaces;

    public partial class DefaultMotion
    {
        public IMotion Clone()
        {
            return new DefaultMotion(this.axes, this.axisTypes);
        }
    }
}
