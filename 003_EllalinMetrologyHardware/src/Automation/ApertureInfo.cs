namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// Description of an aperture stop position, set from the Info element of the aperture
    /// position file.
    /// </summary>
    public class ApertureInfo
    {
        public ApertureInfo()
        {
        }

        public double Size
        {
            get { return size; }
            set { size = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private double size;
        private string displayName = "Aperture";
    }
}
