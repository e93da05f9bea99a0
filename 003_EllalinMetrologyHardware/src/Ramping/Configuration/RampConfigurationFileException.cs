/*
 * Exception type that adds no state of its own; every constructor passes its arguments straight to
 * the matching Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    [Serializable]
    public class RampConfigurationFileException : Exception
    {
        public RampConfigurationFileException() : base() { }
        public RampConfigurationFileException(string message) : base(message) { }
        public RampConfigurationFileException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Deserialization calls this constructor, and together with the Serializable attribute it
        /// lets instances be serialized and restored.
        /// </summary>
        protected RampConfigurationFileException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
