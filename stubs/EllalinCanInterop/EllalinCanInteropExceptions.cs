// Stand-in for the exceptions of Ellalin.Metrology.Can.EllalinCan.Interop, the managed wrapper of the
// native EllalinCANopen.dll (Ethernet CAN bridge driver).
using System;

namespace Ellalin.Metrology.Can.EllalinCan.Interop
{
    /// <summary>
    /// A driver call failed; <see cref="ErrorCode"/> is the driver's return value.
    /// </summary>
    [Serializable]
    public class EllalinCanInteropException : Exception
    {
        private readonly int errorCode;

        public EllalinCanInteropException(string message, int errorCode)
            : base(message)
        {
            this.errorCode = errorCode;
        }

        public int ErrorCode
        {
            get { return this.errorCode; }
        }
    }

    /// <summary>
    /// An SDO transfer was aborted or timed out; <see cref="Result"/> tells how.
    /// </summary>
    [Serializable]
    public class EllalinCanInteropSdoException : Exception
    {
        private readonly EllalinCanSdoResult result;

        public EllalinCanInteropSdoException(string message, EllalinCanSdoResult result)
            : base(message)
        {
            this.result = result;
        }

        public EllalinCanSdoResult Result
        {
            get { return this.result; }
        }
    }
}
