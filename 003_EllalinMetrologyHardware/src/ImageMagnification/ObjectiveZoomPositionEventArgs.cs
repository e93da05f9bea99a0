/*
 * Event data that pairs an objective position with a zoom position. Both are set once in the
 * constructor and exposed only through getters, so handlers cannot replace either value.
 */
using System;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class ObjectiveZoomPositionEventArgs : EventArgs
    {
        #region Data Members

        private ObjectivePosition   objectivePosition;
        private ZoomPosition        zoomPosition;

        #endregion Data Members

        #region Object Lifetime Management

        public ObjectiveZoomPositionEventArgs( ObjectivePosition objectivePosition, ZoomPosition zoomPosition )
        {
            this.objectivePosition = objectivePosition;
            this.zoomPosition = zoomPosition;
        }
        
        #endregion Object Lifetime Management

        #region Public Properties

        public ObjectivePosition ObjectivePosition { get { return objectivePosition; } }

        public ZoomPosition ZoomPosition { get { return zoomPosition; } }

        #endregion Public Properties
    }
}
