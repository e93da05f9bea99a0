/*
 * The comparison half of Shape: two shapes are equal when they are of the same kind; each derived
 * shape adds the comparison of its own geometry on top of this.
 */
namespace Ellalin.Metrology.Analysis.Interop.Regions
{
    public partial class Shape
    {
        public virtual bool Equals(Shape other)
        {
            return !object.ReferenceEquals(other, null) && other.GetType() == GetType();
        }
    }
}
