/*
 * Defines the exception type for light-source failures. It is a plain Exception subclass whose
 * constructors add no state and pass their arguments straight to the base class.
 */
namespace Ellalin.Metrology.Hardware.LightSource
{
#region Using Statements
using System;
using System.Runtime.Serialization;
#endregion Using Statements
#region Classes
/// <summary>
/// The attribute, together with the protected (info, context) constructor, lets the exception be
/// serialized and rebuilt on the other side of a remoting call.
/// </summary>
[Serializable]
public class LightSourceException : Exception
{
    #region Constructors    
    /// <summary>
    /// Constructor
    /// </summary>
    public LightSourceException() : base() { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">message string</param>
    public LightSourceException(string message) : base(message) { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">message string</param>
    /// <param name="innerException">inner exception</param>
    public LightSourceException(string message, Exception innerException)
        : base(message, innerException) { }
    /// <summary>
    /// Constructor used for remoting
    /// </summary>
    /// <param name="info">serialization info</param>
    /// <param name="context">streaming context</param>
    protected LightSourceException(SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    #endregion Constructors
}
#endregion Classes
}
