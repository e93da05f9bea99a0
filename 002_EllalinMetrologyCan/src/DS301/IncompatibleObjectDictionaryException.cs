/*
 * Declares an exception that adds no fields and forwards every constructor to System.Exception, so
 * it carries only a message and an optional cause.
 */
namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// The Serializable attribute is not inherited from System.Exception, so without it,
    /// serializing this type would throw.
    /// </summary>
    [System.Serializable]
    public class IncompatibleObjectDictionaryException : System.Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraising.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public IncompatibleObjectDictionaryException ( ) { }
        public IncompatibleObjectDictionaryException ( string message ) : base ( message ) { }
        public IncompatibleObjectDictionaryException ( string message, System.Exception innerException ) : base ( message, innerException ) { }
        /// <summary>
        /// The formatter calls this when deserializing, and the base constructor restores the
        /// message and inner exception from info.
        /// </summary>
        protected IncompatibleObjectDictionaryException ( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base ( info, context ) { }
    }
}
