namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    using Ellalin.Metrology.Motion.Interfaces;

    /// <summary>
    /// Defines the data of a TRC point.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters", Justification = "The word 'trc' is specific to this domain, and is readily understood by the authors of the class, evidenced by the fact that it is an acronym.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "This is a data container, and should be treated as such.  Not events deliverd.")]
    public class TrcPoint
    {
        private ObjectivePosition objectivePosition;
        private ZoomPosition zoomPosition;
        private StagePosition trc;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrcPoint"/> class.
        /// </summary>
        public TrcPoint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrcPoint"/> class.
        /// </summary>
        /// <param name="objectivePosition">
        /// <para>
        /// The ObjectivePosition used to identify the TrcPoint.
        /// </para>
        /// </param>
        /// <param name="zoomPosition">
        /// <para>
        /// The ZoomPosition used to identify the TrcPoint.
        /// </para>
        /// </param>
        public TrcPoint(ObjectivePosition objectivePosition, ZoomPosition zoomPosition)
        {
            this.objectivePosition = objectivePosition;
            this.zoomPosition = zoomPosition;
        }

        /// <summary>
        /// Gets or sets the objective position.
        /// </summary>
        /// <value>The objective position.</value>
        public ObjectivePosition ObjectivePosition
        {
            get { return this.objectivePosition; }
            set { this.objectivePosition = value; }
        }

        /// <summary>
        /// Gets or sets the zoom position.
        /// </summary>
        /// <value>The zoom position.</value>
        public ZoomPosition ZoomPosition
        {
            get { return this.zoomPosition; }
            set { this.zoomPosition = value; }
        }

        /// <summary>
        /// Gets or sets the TRC.
        /// </summary>
        /// <value>The TRC.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters", Justification = "The word 'trc' is specific to this domain, and is readily understood by the authors of the class, evidenced by the fact that it is an acronym.")]
        public StagePosition ReferenceCoordinates
        {
            get { return trc; }
            set { trc = value; }
        }

    }

}
