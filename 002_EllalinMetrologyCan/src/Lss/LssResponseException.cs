using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can.Lss
{
    /// <summary>
    /// An Exception that is thrown when a message response from the Lss is
    /// negative
    /// </summary>
    [Serializable]
    public class LssResponseException : LssException
    {
        /// <summary>
        /// Default constructor <see cref="LssException()"/>
        /// </summary>
        public LssResponseException() : base()
        {
            
        }
        /// <summary>
        /// Constructor that takes an error message <see cref="LssException(string)"/>
        /// </summary>
        /// <param name="message">string that describes the exception</param>
        public LssResponseException(string message) : base(message)
        {
            
        }
        /// <summary>
        /// Constructor that takes an error message and an exception that caused this
        /// exception <see cref="LssException(string, System.Exception)"/>
        /// </summary>
        /// <param name="message">string that describes the exception</param>
        /// <param name="innerException">exception that caused this exception</param>
        public LssResponseException(string message, Exception innerException) : base(message, innerException)
        {
            
        }
        /// <summary>
        /// Serialization <see cref="System.Runtime.Serialization"/>
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected LssResponseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }
    }
}
