/*
 * Exception raised when a device profile feature cannot be used; it carries only a message and an
 * optional inner exception, and its protected constructor lets the runtime rebuild it during
 * deserialization.
 */
namespace Ellalin.Metrology.Can.DS301
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class DeviceProfileFeatureNotSupportedException : Exception, ISerializable
    {
        public DeviceProfileFeatureNotSupportedException()
        {
        }

        public DeviceProfileFeatureNotSupportedException(string message)
            : base(message)
        {

        }

        public DeviceProfileFeatureNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DeviceProfileFeatureNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
}
