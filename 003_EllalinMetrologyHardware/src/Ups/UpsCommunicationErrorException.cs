/*
 * Exception type whose constructors only forward to the matching base Exception constructors,
 * adding no state or behavior.
 */
using System;

namespace Ellalin.Metrology.Hardware.Ups
{
    [Serializable]
    public class UpsCommunicationErrorException : Exception
    {
        public UpsCommunicationErrorException()
        {
        }
        
        public UpsCommunicationErrorException(string message): base(message)
        {
        }
        
        public UpsCommunicationErrorException(string message, Exception innerException): base(message, innerException)
        {
        }
        
        /// <summary>
        /// Called when deserializing; the class adds no fields, so restoring the base state from
        /// info is all it needs.
        /// </summary>
        protected UpsCommunicationErrorException(System.Runtime.Serialization.SerializationInfo info,
                                                 System.Runtime.Serialization.StreamingContext context): base(info, context)
        {
        }
    }
}
