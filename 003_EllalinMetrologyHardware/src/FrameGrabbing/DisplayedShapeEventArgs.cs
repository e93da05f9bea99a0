namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    using System;

    /// <summary>
    /// DisplayShapeEvent parameter class
    /// </summary>
    public class DisplayedShapeEventArgs: EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayedShapeEventArgs"/> class.
        /// </summary>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        /// <param name="shape">The shape.</param>
        public DisplayedShapeEventArgs(int x1, int y1, int x2, int y2, LiveDisplayWindowShape shape)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.shape = shape;
        }

        private int x1, y1, x2, y2;

        /// <summary>
        /// Gets the x1.
        /// </summary>
        /// <value>The x1.</value>
        public int X1
        {
            get { return x1; }
        }

        /// <summary>
        /// Gets the y1.
        /// </summary>
        /// <value>The y1.</value>
        public int Y1
        {
            get { return y1; }
        }

        /// <summary>
        /// Gets the x2.
        /// </summary>
        /// <value>The x2.</value>
        public int X2
        {
            get { return x2; }
        }

        /// <summary>
        /// Gets the y2.
        /// </summary>
        /// <value>The y2.</value>
        public int Y2
        {
            get { return y2; }
        }

        private LiveDisplayWindowShape shape;

        /// <summary>
        /// Gets the shape.
        /// </summary>
        /// <value>The shape.</value>
        public LiveDisplayWindowShape Shape
        {
            get { return shape; }
        }
    }
}
