/*
 * An exception that carries a CanAxisExceptionType category alongside the usual message and inner
 * exception. Constructors that take no category use Unknown. The category survives serialization
 * because it is stored under a fixed name and parsed back from its string form.
 */
using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Motion.Can
{
    [Serializable]
    public class CanAxisException : Exception
    {
        private readonly CanAxisExceptionType exceptionType;

        public CanAxisException() : this(CanAxisExceptionType.Unknown) { }

        public CanAxisException(CanAxisExceptionType exceptionType)
        {
            this.exceptionType = exceptionType;
        }

        public CanAxisException(string message) : this(CanAxisExceptionType.Unknown, message) { }

        public CanAxisException(CanAxisExceptionType exceptionType, string message) : base(message)
        {
            this.exceptionType = exceptionType;
        }

        public CanAxisException(string message, Exception innerException) : this(CanAxisExceptionType.Unknown, message, innerException) { }

        public CanAxisException(CanAxisExceptionType exceptionType, string message, Exception innerException) : base(message, innerException)
        {
            this.exceptionType = exceptionType;
        }

        /// <summary>
        /// Rebuilds the category from the serialized data. If the "CanAxisExceptionType" entry is
        /// absent, GetString throws before parsing is attempted.
        /// </summary>
        protected CanAxisException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Parses by enum name and ignores case, so the string form written by GetObjectData
            // maps back to the same member.
            exceptionType = (CanAxisExceptionType) Enum.Parse(typeof(CanAxisExceptionType), info.GetString("CanAxisExceptionType"), true);
        }

        public CanAxisExceptionType CanAxisExceptionType { get { return exceptionType; } }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info skips adding the category. The base call then handles the null itself.
            if (info != null)
                info.AddValue("CanAxisExceptionType", exceptionType);

            base.GetObjectData(info, context);
        }
    }
}
