/*
 * Exception type for failed turret moves, with four constructors: empty, message only, message
 * with an inner cause, and the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can
{
    /// <summary>
    /// Signals that a turret move failed; base of <see cref="TurretMoveTimeoutException"/>.
    /// </summary>
    [Serializable]
    public class TurretMoveException : Exception
    {
        public TurretMoveException()
        {
        }

        public TurretMoveException(string message) : base(message)
        {
        }

        public TurretMoveException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which a [Serializable] exception needs so
        /// its message and inner exception can be read back.
        /// </summary>
        protected TurretMoveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
