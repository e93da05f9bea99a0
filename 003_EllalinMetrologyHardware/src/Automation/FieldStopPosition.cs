namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// Defines basic field stop position API.
    /// </summary>
    public abstract class FieldStopPosition
    {
        private FieldStopInfo info;
        private string positionId;

        /// <summary>
        /// Creates a new instance of <see cref="FieldStopPosition"/> class
        /// </summary>
        protected FieldStopPosition(FieldStopInfo info)
        {
            this.info = info;
        }

        /// <summary>
        /// Gets the field stop declaration containing this position.
        /// </summary>
        public FieldStopInfo FieldStop
        {
            get { return info; }
        }

        /// <summary>
        /// Gets or sets this position Id.
        /// </summary>
        public string PositionId
        {
            get
            {
                return positionId;
            }
            set
            {
                positionId = value;
            }
        }

    }
}
