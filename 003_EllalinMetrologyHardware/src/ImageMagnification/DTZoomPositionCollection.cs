namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// The zoom positions of a dual turret zoom, each with its encoder value.
    /// </summary>
    public class DTZoomPositionCollection : ZoomPositionCollection
    {
        /// <summary>
        /// Gets the zoom position at the given encoder value, or null if none is there.
        /// </summary>
        public DTZoomPosition GetZoomPositionByEncoderValue(int encoderValue)
        {
            foreach (ZoomPosition position in this)
            {
                DTZoomPosition dtPosition = position as DTZoomPosition;
                if (dtPosition != null && dtPosition.EncoderValue == encoderValue)
                {
                    return dtPosition;
                }
            }
            return null;
        }
    }
}
