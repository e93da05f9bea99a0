using System;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    /// <summary>
    /// An acquisition system error, with the acquisition module's error code.
    /// </summary>
    [Serializable]
    public class AcqSysException : Exception
    {
        private readonly AcqSysErrorCode errorCode;

        public AcqSysException(string message, AcqSysErrorCode errorCode, Exception innerException)
            : base(message, innerException)
        {
            this.errorCode = errorCode;
        }

        public AcqSysErrorCode ErrorCode
        {
            get { return this.errorCode; }
        }
    }
}
