/*
 * Carries only a message and an optional inner exception, adding no state to Exception; the
 * protected constructor rebuilds it when it is deserialized.
 */
using System.Runtime.Serialization;
using System;

namespace Ellalin.Metrology.Can
{
    [System.Serializable]
    public class NotHomedException : Exception
    {
        public NotHomedException()
        {
        }

        public NotHomedException(string message) : base(message)
        {
        }
        
        public NotHomedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected NotHomedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
