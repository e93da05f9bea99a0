namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    using System.Xml.Serialization;
    using Ellalin.Metrology.Analysis.Interop;
    using Ellalin.Metrology.Hardware;

    /// <summary>
    /// Group of calibration points.  Includes ordered collection of CalibrationPoints
    /// </summary>   
    public class CalibrationGroup
    {
        private CalibrationPointCollection calibrationPoints;

        /// <summary>
        /// Default constructor.
        /// </summary>   
        public CalibrationGroup()
        {
            this.calibrationPoints = new CalibrationPointCollection();
        }

        public CalibrationPointCollection Points
        {
            get
            {
                return calibrationPoints;
            }
        }       
    }
}
