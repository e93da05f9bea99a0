/*
 * Error type with no state of its own; each constructor passes its arguments unchanged to
 * LssException.
 */
using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can.Lss
{
    [Serializable]
    public class LssCommandNotAcknowledgedException : LssException, ISerializable
    {
        #region Constructors

        public LssCommandNotAcknowledgedException()
            : base()
        {
        }

        public LssCommandNotAcknowledgedException(string message)
            : base(message)
        {
        }

        public LssCommandNotAcknowledgedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Binary serialization calls this constructor to rebuild the exception, and the base
        /// restores the stored message and inner exception.
        /// </summary>
        protected LssCommandNotAcknowledgedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
