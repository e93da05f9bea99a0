/*
 * The base exception for failed moves of hardware devices. HomeTimeoutException derives from it,
 * so a handler for MoveException also catches homing timeouts.
 */
namespace Ellalin.Metrology.Instrument.Interfaces
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Signals that a move of a hardware device failed.
    /// </summary>
    [Serializable]
    public class MoveException : Exception
    {
        public MoveException()
        {
        }

        public MoveException(string message)
            : base(message)
        {
        }

        public MoveException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data. A [Serializable] exception needs this to
        /// cross a remoting or serialization boundary intact.
        /// </summary>
        protected MoveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
