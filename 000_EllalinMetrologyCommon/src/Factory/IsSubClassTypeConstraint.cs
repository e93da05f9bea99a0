/*
 * A type constraint that accepts a type only when it derives from the given base class, directly
 * or through further bases.
 */
using System;

namespace Ellalin.Metrology.Common.Factory
{
  /// <summary>
  /// The type must derive from a given base class.
  /// </summary>
  public class IsSubClassTypeConstraint : ITypeConstraint
  {
    private readonly Type baseType;

    public IsSubClassTypeConstraint(Type baseType)
    {
      if (baseType == null)
        throw new ArgumentNullException("baseType");

      this.baseType = baseType;
    }

    public bool IsSatisfiedBy(Type type)
    {
      // A null type fails. Type.IsSubclassOf also returns false when the type equals the base, so
      // the base class itself is rejected.
      return type != null && type.IsSubclassOf(this.baseType);
    }

    public override string ToString()
    {
      return "subclass of " + this.baseType.FullName;
    }
  }
}
