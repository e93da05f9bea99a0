using System;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Common.Collections;


namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// CalibrationPoint class, provides functionality needed to do magnification calculations for objective/zoom defined in it.
    /// </summary>
    public class CalibrationPoint
    {
        #region private variables

        private ObjectivePosition objectivePosition;
        private ZoomPosition zoomPosition;
        private Double calibratedMagnification;

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationPoint"/> class.
        /// </summary>
        public CalibrationPoint()
        {
        }

        /// <summary>
        /// Gets or sets objective position.
        /// </summary>
        /// <value>The objective position.</value>
        public ObjectivePosition ObjectivePosition
        {
            get { return this.objectivePosition; }
            set { this.objectivePosition = value; }
        }

        /// <summary>
        /// Gets or sets zoom position.
        /// </summary>
        /// <value>The zoom position.</value>
        public ZoomPosition ZoomPosition
        {
            get { return this.zoomPosition; }
            set { this.zoomPosition = value; }
        }

        /// <summary>
        /// Gets or sets calibrated magnification.
        /// </summary>
        /// <value>The calibrated magnification.</value>
        public Double CalibratedMagnification
        {
            get { return this.calibratedMagnification; }
            set { this.calibratedMagnification = value; }
        }
    }

}
