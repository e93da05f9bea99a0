using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Raised by <see cref="EllalinCanBridge"/> when an SDO transfer fails; carries the bridge's
    /// SDO result (size, result code and abort code).
    /// </summary>
    [Serializable]
    public class EllalinCanOpenSdoException : EllalinCanOpenException
    {
        private EllalinSdoResult sdoResult;

        public EllalinCanOpenSdoException(string message, EllalinSdoResult sdoResult, Exception innerException)
            : base(message, ApiReturnValue.Error, innerException)
        {
            this.sdoResult = sdoResult;
        }

        protected EllalinCanOpenSdoException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public EllalinSdoResult SdoResult
        {
            get { return this.sdoResult; }
        }
    }
}
