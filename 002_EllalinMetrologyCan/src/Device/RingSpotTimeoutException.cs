/*
 * Signals that a ring-spot device operation did not finish in time. It derives from
 * RingSpotException, so code that catches the general ring-spot error also catches this case.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ellalin.Metrology.Can.Device
{
    [Serializable()]
    public class RingSpotTimeoutException : RingSpotException
    {
        public RingSpotTimeoutException() : base()
        {
        }

        public RingSpotTimeoutException(string message) : base(message)
        {
        }

        public RingSpotTimeoutException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used during deserialization; it adds no state, so all stored data passes unchanged to
        /// RingSpotException.
        /// </summary>
        protected RingSpotTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
