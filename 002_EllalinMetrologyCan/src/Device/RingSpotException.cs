using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Signals that a ring-spot device operation failed; base of <see cref="RingSpotTimeoutException"/>.
    /// </summary>
    [Serializable]
    public class RingSpotException : Exception
    {
        public RingSpotException()
        {
        }

        public RingSpotException(string message) : base(message)
        {
        }

        public RingSpotException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected RingSpotException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
