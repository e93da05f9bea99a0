// Stand-in for the error raised by the frame grabber's native acquisition DLL
// (FrameGrabbing.Interop AcqSysInteropException); ErrorCode carries the module's error number.
using System;

namespace Ellalin.Metrology.FrameGrabbing.Interop
{
    [Serializable]
    public class AcqSysInteropException : Exception
    {
        // The module's error numbers used here.
        internal const int ControlFile = 2;
        internal const int HostResource = 3;
        internal const int DeviceBusy = 5;
        internal const int DeviceNotOpen = 6;
        internal const int InvalidMode = 10;
        internal const int InvalidDevice = 11;
        internal const int InvalidParameter = 12;
        internal const int DeviceTimeout = 16;

        public AcqSysInteropException(string message, int errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
