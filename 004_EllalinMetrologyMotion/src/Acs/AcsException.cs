/*
 * Wraps controller errors raised through COM into an exception that keeps the error code, facility
 * and severity split out of the raw error number. Both ExternalException constructors pass that
 * number to a shared parser, keep only the last four decimal digits of the code and copy the raw
 * number into HResult. ErrorCode maps the code onto AcsErrorCode, and the three values round-trip
 * through serialization under fixed keys.
 */
using SPIIPLUSCOM450Lib;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Motion.Acs
{
    [Serializable]
    public class AcsException : Exception
    {
        /// <summary>
        /// One static COM object, shared by every instance, used only to split error numbers into
        /// parts.
        /// </summary>
        private static readonly Channel channel = new ChannelClass();
        private readonly int code;
        private readonly int facility;
        private readonly int severity;

        public AcsException() { }

        public AcsException(string message) : base(message) { }

        public AcsException(string message, Exception innerException) : base(message, innerException)
        {
            // An inner exception that is not an ExternalException leaves code, facility and
            // severity at zero.
            ExternalException ex = innerException as ExternalException;
            if (ex != null)
            {
                channel.ParseCOMErrorCode(ex.ErrorCode, out code, out facility, out severity);
                // Keeps the last four decimal digits, for example 123456 becomes 3456; a negative
                // code stays negative, -123456 becoming -3456.
                code %= 10000;
                HResult = ex.ErrorCode;
            }
        }

        /// <summary>
        /// The ternary lets a null argument reach the null check below instead of failing while the
        /// base message is built.
        /// </summary>
        public AcsException(ExternalException ex) : base(ex == null ? string.Empty : ex.Message, ex)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            channel.ParseCOMErrorCode(ex.ErrorCode, out code, out facility, out severity);
            code %= 10000;
            HResult = ex.ErrorCode;
        }

        protected AcsException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // These keys must match the ones written in GetObjectData.
            code = info.GetInt32("AcsException.Code");
            facility = info.GetInt32("AcsException.Facility");
            severity = info.GetInt32("AcsException.Severity");
        }

        public int Code
        {
            get { return code; }
        }

        public AcsErrorCode ErrorCode
        {
            get
            {
                // Defined values cast straight through; an undefined code above 1000, such as
                // 1500, becomes ControllerError, and any other undefined code, such as 500,
                // becomes InvalidErrorCode.
                if (Enum.IsDefined(typeof(AcsErrorCode), code))
                {
                    return (AcsErrorCode)code;
                }
                else if (code > 1000)
                {
                    return AcsErrorCode.ControllerError;
                }
                else
                {
                    return AcsErrorCode.InvalidErrorCode;
                }
            }
        }

        public int Facility
        {
            get { return facility; }
        }

        public int Severity
        {
            get { return severity; }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                info.AddValue("AcsException.Code", code);
                info.AddValue("AcsException.Facility", facility);
                info.AddValue("AcsException.Severity", severity);
            }

            base.GetObjectData(info, context);
        }
    }
}
