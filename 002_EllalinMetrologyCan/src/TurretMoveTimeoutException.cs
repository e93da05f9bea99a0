/*
 * Signals that a turret move did not finish in time. It derives from TurretMoveException, so
 * handlers that catch that base type also catch this timeout.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ellalin.Metrology.Can
{
    [Serializable()]
    public class TurretMoveTimeoutException : TurretMoveException
    {
        public TurretMoveTimeoutException() : base()
        {
        }

        public TurretMoveTimeoutException(string message) : base(message)
        {
        }

        public TurretMoveTimeoutException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when a serialized instance is rebuilt; it hands the stored data straight to the
        /// base type, since this class adds no fields of its own.
        /// </summary>
        protected TurretMoveTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
