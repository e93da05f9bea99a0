/*
 * Event data carrying the ObjectivePosition given to the constructor, exposed read-only through
 * Position.
 */
using System;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class ObjectivePositionEventArgs : EventArgs
    {
        private ObjectivePosition position;

        public ObjectivePositionEventArgs(ObjectivePosition position)
        {
            this.position = position;
        }

        public ObjectivePosition Position
        {
            get { return position; }
        }
    }
}
