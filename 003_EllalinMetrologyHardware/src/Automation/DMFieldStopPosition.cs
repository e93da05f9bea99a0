namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// Defines a base class for DM field stop postion objects.
    /// </summary>
    public class DMFieldStopPosition : FieldStopPosition
    {
        private int targetPosition;

        /// <summary>
        /// Creates a new instance of <see cref="DMFieldStopPosition"/> class
        /// </summary>
        public DMFieldStopPosition(FieldStopInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// Gets or sets target position of the field stop piston.
        /// </summary>
        public int TargetPosition
        {
            get
            {
                return targetPosition;
            }
            set
            {
                targetPosition = value;
            }
        }
    }
}
