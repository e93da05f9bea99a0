/*
 * An LssException subtype that adds no state: each constructor, including the protected
 * serialization one, forwards to the base, so catch blocks can tell this case apart from other
 * LssException errors.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ellalin.Metrology.Can.Lss
{
    [Serializable]
    public class LssInvalidOperationException: LssException 
    {
        public LssInvalidOperationException() { }
        public LssInvalidOperationException(string message) : base(message) { }
        public LssInvalidOperationException(string message, Exception innerException) : base(message, innerException) { }
        protected LssInvalidOperationException(SerializationInfo info, StreamingContext context) : base(info, context) { }

    }
}
