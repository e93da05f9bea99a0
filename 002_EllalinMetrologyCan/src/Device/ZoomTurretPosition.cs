namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Zoom turret position.
    /// </summary>
    public class ZoomTurretPosition
    {
        /// <summary>
        /// This id indicates an empty zoom tube tray.
        /// </summary>
        public const int EmptyTubeId = 15;

        private int encoderValue;
        private int index;


        public ZoomTurretPosition(int encoderValue, int tubeIndex)
        {
            this.encoderValue = encoderValue;
            this.index = tubeIndex;
        }


        /// <summary>
        /// Gets the zoom tube identifier.
        /// </summary>
        /// <value>Zoom tube id.</value>
        public int TubeId
        {
            get { return encoderValue; }
        }

        /// <summary>
        /// Gets the zoom tube position index.
        /// </summary>
        /// <value>Zoom tube position index.</value>
        public int TubeIndex
        {
            get { return index; }
        }

        /// <summary>
        /// Gets a value indicating whether there is a zoom tube on the table.
        /// </summary>
        /// <value>A value indicating whether there is a zoom tube on the table.</value>
        public bool IsEmpty
        {
            get { return this.TubeId == EmptyTubeId; }
        }
    }
}
