using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can.Lss
{
    /// <summary>
    /// An Exception thrown by the LSS class
    /// </summary>
    [Serializable]
    public class LssException : System.Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public LssException() : base()
        {
            
        }
        /// <summary>
        /// Constructor with a error message
        /// </summary>
        /// <param name="message">string that describes the exception</param>
        public LssException(string message) : base(message)
        {
            
        }
        /// <summary>
        /// Constructor with a error message and an exception that caused this exception
        /// </summary>
        /// <param name="message">string that describes the exception</param>
        /// <param name="innerException">exception that caused this exception</param>
        public LssException(string message, System.Exception innerException) : base(message, innerException)
        {
            
        }
        /// <summary>
        /// Serialization <see cref="System.Runtime.Serialization"/>
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected LssException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }
    }
}
