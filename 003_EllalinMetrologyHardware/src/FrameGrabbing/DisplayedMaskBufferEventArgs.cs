namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    using System;
    using System.Drawing;
    using Ellalin.Metrology.Analysis.Interop;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    /// <summary>
    /// Data associated with an event that occurs when an event mask
    /// is presented to the user.
    /// </summary>
    public class DisplayedMaskBufferEventArgs : EventArgs
    {
        private int xOffset;
        private int yOffset;
        private RegionIdMatrix2D mask;

        /// <summary>
        /// Constructor for DisplayedMaskBufferEventArgs class.
        /// </summary>
        /// <param name="xOffset">Column offset.</param>
        /// <param name="yOffset">Row offset.</param>
        /// <param name="mask">Region id mask.</param>
        public DisplayedMaskBufferEventArgs(int xOffset, int yOffset, RegionIdMatrix2D mask)
        {
            this.xOffset = xOffset;
            this.yOffset = yOffset;
            this.mask = mask;
        }

        public int ColumnOffset
        {
            get { return this.xOffset; }
        }

        public int RowOffset
        {
            get { return this.yOffset; }
        }

        public RegionIdMatrix2D Mask
        {
            get { return this.mask; }
        }
    }
}
