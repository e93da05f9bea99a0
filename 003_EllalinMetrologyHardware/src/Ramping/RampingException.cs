namespace Ellalin.Metrology.Hardware.Ramping
{
using System;
using System.Runtime.Serialization;
/// <summary>
/// Class that encapsulates data model exceptions.
/// </summary>
[Serializable]
public class RampingException : Exception
{
#region Exception Constructors

    /// <summary>
    /// Constructor - default implementation.
    /// </summary>
    public RampingException()
    : base()
    {
        // Do nothing.
    }

    /// <summary>
    /// Constructor that takes a message.
    /// </summary>
    /// <param name="message">message string</param>
    public RampingException(string message)
    : base(message)
    {
        // Do nothing.
    }

    /// <summary>
    /// Constructor that takes a message and inner exception.
    /// </summary>
    /// <param name="message">message string</param>
    /// <param name="innerException">inner exception</param>
    public RampingException(string message, Exception innerException)
    : base(message, innerException)
    {
        // Do nothing.
    }

    /// <summary>
    /// Constructor used for remoting
    /// </summary>
    /// <param name="info">serialization info</param>
    /// <param name="context">streaming context</param>
    protected RampingException(SerializationInfo info, StreamingContext context) 
    : base(info, context)
    {
        // Do nothing.
    }

#endregion
}
}
