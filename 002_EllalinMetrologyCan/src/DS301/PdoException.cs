using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Raised when a Process Data Object cannot be transmitted.
    /// </summary>
    [Serializable]
    public class PdoException : Exception
    {
        public PdoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PdoException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
