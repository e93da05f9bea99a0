/*
 * Finds the first DTObjectivePosition whose TurretPosition equals the given number, or returns
 * null. The foreach throws InvalidCastException if an element is not a DTObjectivePosition.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class DTObjectivePositionCollection : ObjectivePositionCollection
    {
        public ObjectivePosition GetObjectivePositionByTurretPosition(int position)
        {
            foreach (DTObjectivePosition dtPosition in this)
            {
                if (position == dtPosition.TurretPosition)
                {
                    return dtPosition;
                }
            }

            return null;
        }
    }
}
