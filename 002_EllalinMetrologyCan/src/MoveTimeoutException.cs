/*
 * Gives motion timeouts their own exception type under MoveException, so callers can catch a
 * timeout separately from other motion failures; every constructor just forwards its arguments to
 * the base.
 */
using System;
using Ellalin.Metrology.Instrument.Interfaces;


namespace Ellalin.Metrology.Can
{
    [Serializable]
    public class MoveTimeoutException : MoveException
    {
    #region Construction

        public MoveTimeoutException()
        {
        }

        public MoveTimeoutException(string message)
            : base(message)
        {
        }

        public MoveTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Used during deserialization; the base restores all state, since this class declares no
        /// fields of its own.
        /// </summary>
        protected MoveTimeoutException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

    #endregion

    }
}
