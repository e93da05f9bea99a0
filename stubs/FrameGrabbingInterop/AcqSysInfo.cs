// Stand-in for the acquisition system information of the frame grabber's native acquisition DLL
// (FrameGrabbing.Interop AcqSysInfo, AcqDevice, InputDevice): one acquisition device with one
// camera input.
using System.Collections.Generic;

namespace Ellalin.Metrology.FrameGrabbing.Interop
{
    public class AcqSysInfo
    {
        private readonly List<AcqDevice> acquireDevices = new List<AcqDevice>();

        public List<AcqDevice> AcquireDevices
        {
            get { return acquireDevices; }
        }

        public uint SelectedAcqDeviceId { get; internal set; }

        public bool IsOpen { get; internal set; }

        internal void Reset()
        {
            acquireDevices.Clear();
            AcqDevice device = new AcqDevice("AcqDevice0", 0);
            device.InputDevices.Add(new InputDevice("Camera0"));
            acquireDevices.Add(device);
            SelectedAcqDeviceId = 0;
            IsOpen = false;
        }

        internal AcqDevice FindDevice(uint deviceId)
        {
            return acquireDevices.Find(d => d.DeviceId == deviceId);
        }
    }

    public class AcqDevice
    {
        private readonly List<InputDevice> inputDevices = new List<InputDevice>();

        internal AcqDevice(string name, uint id)
        {
            DeviceName = name;
            DeviceId = id;
        }

        public string DeviceName { get; private set; }

        public uint DeviceId { get; private set; }

        public List<InputDevice> InputDevices
        {
            get { return inputDevices; }
        }
    }

    public class InputDevice
    {
        private readonly List<InputMode> inputModes = new List<InputMode>();

        internal InputDevice(string name)
        {
            DeviceName = name;
            // Two modes of one 12 bit camera: full frame at 60 Hz and a half height frame at 120 Hz.
            inputModes.Add(new InputMode(0, "640x480", 640, 480, 60.0));
            inputModes.Add(new InputMode(1, "640x240", 640, 240, 120.0));
            ScaleX = 1;
            ScaleY = 1;
        }

        public string DeviceName { get; private set; }

        public List<InputMode> InputModes
        {
            get { return inputModes; }
        }

        public uint CurrentModeId { get; internal set; }

        internal int ScaleX { get; set; }

        internal int ScaleY { get; set; }

        internal InputMode GetMode(uint modeId)
        {
            return inputModes.Find(m => m.ModeId == modeId);
        }
    }
}
