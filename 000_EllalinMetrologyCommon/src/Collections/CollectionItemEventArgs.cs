using System;

namespace Ellalin.Metrology.Common.Collections
{
  /// <summary>
  /// An item inserted into or removed from a <see cref="CollectionWithEvents{T}"/>.
  /// </summary>
  public class CollectionItemEventArgs<T> : EventArgs
  {
    private readonly T value;

    public CollectionItemEventArgs(T value)
    {
      this.value = value;
    }

    /// <summary>The item.</summary>
    public T Value
    {
      get { return this.value; }
    }
  }
}
