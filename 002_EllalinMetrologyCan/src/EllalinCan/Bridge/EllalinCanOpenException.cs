/*
 * Raised when opening the CAN adapter fails, carrying the API return value that reported the
 * failure. The code survives serialization: GetObjectData stores it as an int under "ErrorCode"
 * and the protected constructor reads it back.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Represents error that occurred while opening the EllalinCan.
    /// </summary>
    [Serializable]
    public class EllalinCanOpenException : Exception, ISerializable
    {
        /// <summary>
        /// The parameterless and message-with-inner constructors leave this at its default; the
        /// message-only constructor sets it to Ok.
        /// </summary>
        private ApiReturnValue errorCode;

        public EllalinCanOpenException()
        {
        }

        public EllalinCanOpenException(string message)
            : base(message)
        {
            errorCode = ApiReturnValue.Ok;
        }

        public EllalinCanOpenException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public EllalinCanOpenException(string message, ApiReturnValue errorCode)
            : this(message)
        {
            // Runs after the chained constructor has set Ok, so the supplied code replaces it.
            this.errorCode = errorCode;
        }

        public EllalinCanOpenException(string message, ApiReturnValue errorCode, Exception innerException)
            : this(message, innerException)
        {
            this.errorCode = errorCode;
        }

        protected EllalinCanOpenException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key and int cast must match GetObjectData; GetInt32 throws if the key is
            // missing.
            errorCode = (ApiReturnValue)info.GetInt32("ErrorCode");
        }

        public ApiReturnValue ReturnValue
        {
            get { return errorCode; }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ErrorCode", (int)errorCode);
            base.GetObjectData(info, context);
        }
    }
}
