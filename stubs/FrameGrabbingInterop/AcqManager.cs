// Stand-in for the device management part of the frame grabber's native acquisition DLL
// (FrameGrabbing.Interop AcqManager): selects, opens and closes the acquisition device and
// stops acquisition. The AcqController of this stand-in derives from it.
using System;

namespace Ellalin.Metrology.FrameGrabbing.Interop
{
    public abstract class AcqManager
    {
        private readonly AcqSysInfo systemInfo = new AcqSysInfo();

        public AcqSysInfo SystemInfo
        {
            get { return systemInfo; }
        }

        public void SetCurrentAcqDevice(uint deviceId)
        {
            if (systemInfo.IsOpen)
            {
                throw new AcqSysInteropException("Cannot select another acquisition device while one is open.", AcqSysInteropException.DeviceBusy);
            }
            if (systemInfo.FindDevice(deviceId) == null)
            {
                throw new AcqSysInteropException("No acquisition device with id " + deviceId + ".", AcqSysInteropException.InvalidDevice);
            }
            systemInfo.SelectedAcqDeviceId = deviceId;
        }

        public void OpenDevice()
        {
            if (!IsLoaded)
            {
                throw new AcqSysInteropException("The acquisition module is not loaded.", AcqSysInteropException.HostResource);
            }
            systemInfo.IsOpen = true;
        }

        public void CloseDevice()
        {
            AcquireStop();
            systemInfo.IsOpen = false;
        }

        public void AcquireStop()
        {
            GrabbedFrames = 0;
        }

        public void SetCurrentInputMode(uint modeId, int scaleX, int scaleY)
        {
            InputDevice input = SelectedInput();
            if (input.GetMode(modeId) == null)
            {
                throw new AcqSysInteropException("No input mode with id " + modeId + ".", AcqSysInteropException.InvalidMode);
            }
            if (scaleX < 1 || scaleY < 1)
            {
                throw new AcqSysInteropException("Data scale must be at least 1.", AcqSysInteropException.InvalidParameter);
            }
            input.CurrentModeId = modeId;
            input.ScaleX = scaleX;
            input.ScaleY = scaleY;
        }

        public abstract bool IsLoaded { get; }

        protected int GrabbedFrames { get; set; }

        protected InputDevice SelectedInput()
        {
            AcqDevice device = systemInfo.FindDevice(systemInfo.SelectedAcqDeviceId);
            return device.InputDevices[0];
        }
    }
}
