// Stand-in for an input (camera) mode reported by the frame grabber's native acquisition DLL
// (FrameGrabbing.Interop InputMode).
namespace Ellalin.Metrology.FrameGrabbing.Interop
{
    public class InputMode
    {
        internal InputMode(uint modeId, string name, uint width, uint height, double dataRate)
        {
            ModeId = modeId;
            ModeName = name;
            InputWidth = MaxInputWidth = width;
            InputHeight = MaxInputHeight = height;
            DataRate = dataRate;
            DataResolution = 12;
            DataSize = 2;
            DataScaleX = 1;
            DataScaleY = 1;
            PitchMultiplier = 1;
            HorizontalPeriod = 1.0e6 / (dataRate * height);
            VerticalPeriod = 1.0e6 / dataRate;
            PixelClock = width * height * dataRate / 1.0e6;
        }

        public uint ModeId { get; private set; }
        public string ModeName { get; private set; }
        public double DataRate { get; private set; }
        public byte DataResolution { get; private set; }
        public byte DataSize { get; private set; }
        public double PixelClock { get; private set; }
        public double HorizontalPeriod { get; private set; }
        public double VerticalPeriod { get; private set; }
        public int PitchMultiplier { get; private set; }
        public uint DataScaleX { get; private set; }
        public uint DataScaleY { get; private set; }
        public uint MaxInputWidth { get; private set; }
        public uint MaxInputHeight { get; private set; }
        public uint InputWidth { get; private set; }
        public uint InputHeight { get; private set; }
    }
}
