/*
 * Holds plain data for automation optics: a field stop with a normalized size and a display name,
 * and filter positions that tie a FilterInfo to a position id. DTFilterPosition adds an integer
 * encoder value to that pairing, and nothing here checks or links these values.
 */
namespace Ellalin.Metrology.Hardware.Automation
{
    public class FieldStopInfo
    {
        public FieldStopInfo()
        {
        }

        public FieldStopInfo(double size)
        {
            this.size = size;
        }


        /// <summary>
        /// The size of the field stop (normalized.
        /// </summary>
        public double Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The name of the display.</value>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private double size;
        /// <summary>
        /// Both constructors leave this default in place, so a field stop is named "FieldStop"
        /// until DisplayName is set.
        /// </summary>
        private string displayName = "FieldStop";
    }

    public abstract class FilterPosition
    {
        protected FilterPosition(FilterInfo info)
        {
            this.info = info;
        }

        /// <summary>
        /// Read-only, so a position keeps the FilterInfo given at construction for its whole life;
        /// PositionId starts null until set.
        /// </summary>
        public FilterInfo Filter
        {
            get { return this.info; }
        }


        public string PositionId
        {
            get { return this.positionId; }
            set { this.positionId = value; }
        }

        private FilterInfo info;
        private string positionId;
    }

    public class DTFilterPosition : FilterPosition
    {
        public DTFilterPosition(FilterInfo info)
            : base(info)
        {
        }


        public int EncoderValue
        {
            get { return this.encoderValue; }
            set { this.encoderValue = value; }
        }

        /// <summary>
        /// Starts at 0 until assigned, with no range check.
        /// </summary>
        private int encoderValue;
    }
}
