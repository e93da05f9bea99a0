using System;

namespace Ellalin.Metrology.Common.Factory
{
  /// <summary>
  /// Names the key under which an <see cref="ActivationFactory{T}"/> makes the class.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
  public sealed class ActivationFactoryAttribute : Attribute
  {
    private readonly string key;
    private readonly bool caseSensitive;

    /// <summary>
    /// A key matched regardless of case.
    /// </summary>
    public ActivationFactoryAttribute(string key)
      : this(key, false)
    {
    }

    /// <param name="key">the activation key.</param>
    /// <param name="caseSensitive">whether the key must match in case too.</param>
    public ActivationFactoryAttribute(string key, bool caseSensitive)
    {
      this.key = key;
      this.caseSensitive = caseSensitive;
    }

    /// <summary>
    /// True when the given key names this class.
    /// </summary>
    public bool MatchesKey(string activationKey)
    {
      return string.Equals(this.key, activationKey,
        this.caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }
  }
}
