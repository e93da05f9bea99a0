namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    using System;
    using Ellalin.Metrology.Analysis.Interop.Regions;

    /// <summary>
    /// Data associated with an event that occurs when a shape buffer
    /// is presented to the user.
    /// </summary>
    public class DisplayedShapeBufferEventArgs : EventArgs
    {
        private Shape shape;

        /// <summary>
        /// Constructor for DisplayedShapeBufferEventArgs class.
        /// </summary>
        /// <param name="shape">The displayed shape.</param>
        public DisplayedShapeBufferEventArgs(Shape shape)
        {
            this.shape = shape;
        }

        public Shape Shape
        {
            get { return this.shape; }
        }
    }
}
