/*
 * Adds two linear lookups to the event-raising zoom position collection; each returns the first
 * match in collection order, or null.
 */
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	public class ZoomPositionCollection : CollectionWithEvents<ZoomPosition>
	{		
        public ZoomPosition GetZoomPositionById(string positionId)
        {
            foreach (ZoomPosition position in this)
            {
                // Passing true makes the comparison ignore case, so "ZOOM1" matches a position
                // with id "zoom1".
                if (string.Compare(positionId, position.PositionId, true) == 0)
                {
                    return position;
                }
            }
            return null;
        }

        public ZoomPosition GetZoomPositionByNominalMagnification(double magnification)
        {
            foreach (ZoomPosition position in this)
            {
                // Magnifications are compared with NumberComparer.ValueEquals using 0.01, not
                // exact equality.
                if (NumberComparer.ValueEquals(magnification, position.NominalMagnification, 0.01))
                {
                    return position;
                }
            }
            return null;
        }
	}
}
