/*
 * An exception that an ActivationFactory throws when it cannot make what was asked. It has the
 * four usual exception constructors and no members of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Common.Factory
{
  /// <summary>
  /// An <see cref="ActivationFactory{T}"/> could not make what was asked.
  /// </summary>
  [Serializable]
  public class ActivationFactoryException : Exception
  {
    public ActivationFactoryException()
    {
    }

    public ActivationFactoryException(string message)
      : base(message)
    {
    }

    public ActivationFactoryException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Rebuilds the exception from serialized data, which a [Serializable] exception needs to cross
    /// a serialization boundary.
    /// </summary>
    protected ActivationFactoryException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
