namespace Ellalin.Metrology.Motion.Acs
{
    public class AcsAxisCalibrationResult
    {
        public AcsAxisCalibrationResult()
        {
            this.HomePositionValid = true;
            this.ErrorMapValid = true;
            this.ErrorMapNameValid = true;
            this.ErrorMapNameFound = true;
            this.AllowErrorMap = true;
        }

        public bool AllowErrorMap { get; set; }

        public bool ErrorMapValuesDifferent { get; set; }

        public bool ErrorMapSizesDifferent { get; set; }

        public bool ErrorMapNameFound { get; set; }

        public bool ErrorMapNameValid { get; set; }

        public bool ErrorMapValid { get; set; }

        public bool HomePositionsDifferent { get; set; }

        public bool HomePositionValid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the axis' home position 
        /// has been cleared on calibration.  This value should only be 
        /// set if errors are configured to be cleared at startup, and
        /// probably in the EnsureReady method of the axis.
        /// </summary>
        public bool HomeCleared { get; set; }
    }
}
