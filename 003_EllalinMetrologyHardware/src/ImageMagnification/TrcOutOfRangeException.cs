/*
 * Declares an exception type that adds no state and hands every constructor's arguments to
 * Exception, so its only purpose is to let callers catch it separately.
 */
using System;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    [Serializable]
    public class TrcOutOfRangeException : Exception
    {
        public TrcOutOfRangeException()
            : base()
        {
        }
        
        public TrcOutOfRangeException(string message)
            : base(message)
        {
        }
        
        public TrcOutOfRangeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        /// <summary>
        /// Together with Serializable, this constructor lets serialization rebuild the exception
        /// from its stored data.
        /// </summary>
        protected TrcOutOfRangeException(System.Runtime.Serialization.SerializationInfo info,
            	System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
