/*
 * Adds to the base digital ramp two cached values: the distance to the middle of the scan and the
 * time until that point. Both are worked out from the inherited ScanLength, RampSlope and
 * CameraRate and read back through read-only properties. The two setters must run after those base
 * values are set, or the properties return zero or stale values.
 */
using System;

using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping
{
    /// <summary>
    /// This Thing inherits the PiDigitalRamp info and adds the scan offset
    /// and the time until that offset for scanning
    /// </summary>
    [Serializable]
    public class PiDigitalScanRamp : Ellalin.Metrology.Hardware.Ramping.PiDigitalRamp, IScanRamp, IRamp
    {
        /// <summary>
        /// Half of ScanLength; stays 0 until SetScanOffset is called.
        /// </summary>
        private double scanOffset;
        /// <summary>
        /// Holds the last result of SetTimeUntilScanOffset; 0 before the first call.
        /// </summary>
        private double timeUntilScanOffset;

        #region Constructors

        /// <summary>
        /// the constructor to created the object before schedule
        /// </summary>
        public PiDigitalScanRamp()
        {}

        /// <summary>
        /// construcor to create the object for scheduleing
        /// </summary>
        /// <param name="rampSection">reference to the ramp configuration</param>
        /// <param name="commentNumber">The value for the comment field</param>
        public PiDigitalScanRamp(RampSectionBase rampSection, Int32 commentNumber)
            :base(rampSection, commentNumber)
        {

        }

        #endregion Constructors


        #region Protected Methods

        /// <summary>
        /// Uses the current ScanLength, so it must be called again after ScanLength changes.
        /// </summary>
        protected internal void SetScanOffset()
        {
            this.scanOffset = ScanLength / 2.0;
        }

        /// <summary>
        /// For example, ScanLength 100, RampSlope 10 and CameraRate 5 give 1000 * 100 / 2 / 10 / 5
        /// = 1000. The leading 1000.0 makes the whole expression double, so a zero slope or rate
        /// gives infinity or NaN rather than an exception.
        /// </summary>
        protected internal void SetTimeUntilScanOffset()
        {
            /*  this code may seen odd we we should reall compute a delta time */
            /* the first number converts to seconds from ms                    */
            /* ScanLength/2.0 is the hald way point to divide by ramp slope    */
            /* to get it in time gives the time it will take to read the one   */
            /* half ramp lenght to the camera trigger, then you still to divide*/
            /* by the cameral rate to convert to frames                        */
            /* so 1000 converst from seconds to ms and generates the time till */
            /* then we need to divide by the slope and then convert to frames  */
            this.timeUntilScanOffset = 1000.0 * this.ScanLength / 2.0 / this.RampSlope / this.CameraRate;
        }
        #endregion Protected Methods

        #region Public Properites

        /// <summary>
        /// ref the scan distance
        /// </summary>
        public double ScanOffset
        {
            get
            {
                return this.scanOffset;
            }
        }

        /// <summary>
        /// Returns the cached field without recomputing it.
        /// </summary>
        public double TimeUntilOffset
        {
            get
            {
                return this.timeUntilScanOffset;
            }
        }

        #endregion Public Properites

    }
}
