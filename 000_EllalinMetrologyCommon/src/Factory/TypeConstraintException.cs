using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Common.Factory
{
  /// <summary>
  /// A type does not meet the constraints of an <see cref="ActivationFactory{T}"/>.
  /// </summary>
  [Serializable]
  public class TypeConstraintException : Exception
  {
    public TypeConstraintException()
    {
    }

    public TypeConstraintException(string message)
      : base(message)
    {
    }

    public TypeConstraintException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    protected TypeConstraintException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
