using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Hardware.Ramping
{
    /// <summary>
    /// CAN specific information about a ramp downloaded to the device.
    /// </summary>
    public class CanRampInfo : RampInfo
    {
        private int rampSlot;

        // Value of the ramp store's RampDataGeneration counter the last time the ramp was downloaded to
        // a CAN ramp device. Initialized to a negative number to indicate that the ramp has never been
        // downloaded.  This one is served by the ramp store to see if the ramps need to be downloaded
        // prior to ramping.
        private int rampDataGenerationDownloaded = -1;

        public CanRampInfo()
            : base()
        {
            this.rampSlot = -1;
        }

        public CanRampInfo(IRamp ramp, IRampSpecification specification)
            : base(ramp, specification)
        {
            this.rampSlot = -1;
        }

        public void SetRampSlot(int slot)
        {
            this.rampSlot = slot;
        }

        public int RampSlot { get { return this.rampSlot; } }

        /// <summary>
        /// Value of the ramp store's RampDataGeneration counter the last time the ramp was downloaded to a CAN ramp 
        /// device.
        /// </summary>
        public int RampDataGenerationDownloaded
        {
            get { return rampDataGenerationDownloaded; }
            set { rampDataGenerationDownloaded = value; }
        }
    }
}
