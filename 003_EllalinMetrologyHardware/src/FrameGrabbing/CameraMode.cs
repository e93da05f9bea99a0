/*
 * Holds camera acquisition settings. CameraMode is a serializable snapshot of a frame grabber
 * InputMode, copied field by field in SetInputModeSpecification and then exposed through read-only
 * properties. CameraPedestal carries a settable dark level and data scale. After construction, the
 * only values that change are the full InputMode copy and the mode index, which internal code
 * assigns through SetModeIndex.
 */
using System;

using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.FrameGrabbing.Interop;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public class CameraPedestal
    {
        private double darkLevel = 0;
        private IntPoint2D dataScale;

        public DoubleMatrix2D GetPedestalMap()
        {
            return null;
        }

        public double DarkLevel
        {
            get { return darkLevel; }
            set { darkLevel = value; }
        }

        public IntPoint2D DataScale
        {
            get { return dataScale; }
            set { dataScale = value; }
        }
    }


    [Serializable]
    public class CameraMode
    {
        private uint modeId = 0;
        private string modeName = null;
        private double dataRate = 0;
        private byte dataResolution = 0;
        private byte dataSize = 0;
        private double pixelClock = 0;
        private double hPeriod = 0;
        private double vPeriod = 0;
        private IntPoint2D dataScale;
        private IntPoint2D maxImageSize;
        private IntPoint2D imageSize;
        private int pitchMultiplier;
        /// <summary>
        /// This index is not taken from InputMode; it stays 0 unless SetModeIndex assigns it.
        /// </summary>
        private int modeIndex = 0;

        public CameraMode()
        {
        }

        /// <summary>
        /// Copies the mode at once; the parameterless constructor leaves all fields at their
        /// defaults until SetInputModeSpecification is called.
        /// </summary>
        public CameraMode(InputMode mode)
        {
            SetInputModeSpecification(mode);
        }

        /// <summary>
        /// Overwrites every field except modeIndex, so calling it again replaces the whole
        /// specification while keeping the index.
        /// </summary>
        public void SetInputModeSpecification(InputMode mode)
        {
            modeName = mode.ModeName;
            modeId = mode.ModeId;
            dataRate = mode.DataRate;
            dataResolution = mode.DataResolution;
            dataSize = mode.DataSize;
            pixelClock = mode.PixelClock;
            hPeriod = mode.HorizontalPeriod;
            vPeriod = mode.VerticalPeriod;
            pitchMultiplier = mode.PitchMultiplier;

            // The scale and size values are converted to int to build IntPoint2D pairs of X and Y,
            // and of width and height.
            dataScale = new IntPoint2D((int)mode.DataScaleX, (int)mode.DataScaleY);
            maxImageSize = new IntPoint2D((int)mode.MaxInputWidth, (int)mode.MaxInputHeight);
            imageSize = new IntPoint2D((int)mode.InputWidth, (int)mode.InputHeight);
        }

        /// <summary>
        /// Casts the raw resolution byte to ElementRes; C# does not check such casts, so a byte
        /// with no matching member comes back as an unnamed enum value.
        /// </summary>
        public ElementRes GetElementResolution()
        {
            return (ElementRes)this.DataResolution;
        }

        #region Public Properties
        [CLSCompliant(false)]
        public uint ModeId
        {
            get { return modeId; }
        }

        public int ModeIndex
        {
            get { return modeIndex; }
        }

        public string Name
        {
            get { return modeName; }
        }

        public double DataRate
        {
            get { return dataRate; }
        }

        public byte DataResolution
        {
            get { return dataResolution; }
        }

        public byte DataSize
        {
            get { return dataSize; }
        }

        public int PitchMultiplier
        {
            get { return pitchMultiplier; }
        }

        public double PixelClock
        {
            get { return pixelClock; }
        }

        public double HorizontalPeriod
        {
            get { return hPeriod; }
        }

        public double VerticalPeriod
        {
            get { return vPeriod; }
        }

        public IntPoint2D DataScale
        {
            get { return dataScale; }
        }

        /// <summary>
        /// MaxWidth, MaxHeight, Width and Height each read a single component of the size pairs
        /// filled by SetInputModeSpecification.
        /// </summary>
        public int MaxWidth
        {
            get { return maxImageSize.X; }
        }

        public int MaxHeight
        {
            get { return maxImageSize.Y; }
        }

        public IntPoint2D MaxImageSize
        {
            get { return maxImageSize; }
        }

        public int Width
        {
            get { return imageSize.X; }
        }

        public int Height
        {
            get { return imageSize.Y; }
        }

        public IntPoint2D ImageSize
        {
            get { return imageSize; }
        }
        #endregion

        #region internal methods
        internal void SetModeIndex(int index)
        {
            modeIndex = index;
        }
        #endregion
    }
}
