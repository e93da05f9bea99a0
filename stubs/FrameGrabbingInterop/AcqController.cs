// Stand-in for the frame grabber's native acquisition DLL (FrameGrabbing.Interop AcqController):
// "loads" an acquisition module, reports one acquisition device with one camera input and its
// modes, grabs frames and copies each grabbed frame into a FrameBuffer as a fixed test pattern
// of the current mode's size. No hardware, no native DLL.
using System;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.FrameGrabbing.Interop
{
    public class AcqController : AcqManager, IDisposable
    {
        private bool isLoaded;
        private int trigger;
        private double shutterSpeed = 100;

        public AcqController()
        {
        }

        public override bool IsLoaded
        {
            get { return isLoaded; }
        }

        public void Initialize(string configurationPath, string devPath, string acquisitionDll, string acquisitionIni)
        {
            if (string.IsNullOrEmpty(acquisitionDll) || string.IsNullOrEmpty(acquisitionIni))
            {
                throw new AcqSysInteropException("The acquisition module and its configuration file must be named.", AcqSysInteropException.ControlFile);
            }
            SystemInfo.Reset();
            isLoaded = true;
        }

        public void SetTrigger(int triggerType)
        {
            trigger = triggerType;
        }

        public void GrabFrames(int frames, uint wait)
        {
            CheckOpen();
            if (frames < 1)
            {
                throw new AcqSysInteropException("At least one frame must be grabbed.", AcqSysInteropException.InvalidParameter);
            }
            GrabbedFrames = frames;
        }

        /// <summary>
        /// frame: -2 the buffer frame, -1 the latest frame, else the index of a grabbed frame.
        /// </summary>
        public void CopyFrame(int frame, int frameBufferIndex, FrameBuffer frameBuffer, bool liveDisplay, int timeout)
        {
            CheckOpen();
            if (frame >= GrabbedFrames)
            {
                throw new AcqSysInteropException("Frame " + frame + " was not grabbed.", AcqSysInteropException.DeviceTimeout);
            }
            InputDevice input = SelectedInput();
            InputMode mode = input.GetMode(input.CurrentModeId);
            int width = (int)mode.InputWidth / input.ScaleX;
            int height = (int)mode.InputHeight / input.ScaleY;
            TestPattern.Fill(frameBuffer, (ElementRes)mode.DataResolution, width, height, frameBufferIndex);
        }

        public double GetShutterSpeed()
        {
            return shutterSpeed;
        }

        public void SetShutterSpeed(double speed)
        {
            if (speed <= 0)
            {
                throw new AcqSysInteropException("The shutter speed must be positive.", AcqSysInteropException.InvalidParameter);
            }
            shutterSpeed = speed;
        }

        public void Dispose()
        {
            if (SystemInfo.IsOpen)
            {
                CloseDevice();
            }
            isLoaded = false;
        }

        private void CheckOpen()
        {
            if (!SystemInfo.IsOpen)
            {
                throw new AcqSysInteropException("The acquisition device is not open.", AcqSysInteropException.DeviceNotOpen);
            }
        }
    }
}
