using System;

namespace Ellalin.Metrology.Common.Factory
{
  /// <summary>
  /// A condition a type must meet to be made by an <see cref="ActivationFactory{T}"/>.
  /// </summary>
  public interface ITypeConstraint
  {
    /// <summary>
    /// True when the given type meets the condition.
    /// </summary>
    bool IsSatisfiedBy(Type type);
  }
}
