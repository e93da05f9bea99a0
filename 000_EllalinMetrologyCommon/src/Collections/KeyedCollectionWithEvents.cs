using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Common.Collections
{
  /// <summary>
  /// A <see cref="KeyedCollection{TKey, TItem}"/>; subclasses give the key of each item.
  /// </summary>
  [Serializable]
  public abstract class KeyedCollectionWithEvents<TKey, TItem> : KeyedCollection<TKey, TItem>
  {
    /// <param name="comparer">key comparer, null for the default one.</param>
    /// <param name="dictionaryCreationThreshold">item count from which a lookup dictionary is kept (0: always).</param>
    protected KeyedCollectionWithEvents(IEqualityComparer<TKey> comparer, int dictionaryCreationThreshold)
      : base(comparer, dictionaryCreationThreshold)
    {
    }

    /// <summary>
    /// Gets the item with the given key, or the default value (null) when no item has that key.
    /// </summary>
    public new TItem this[TKey key]
    {
      get { return Contains(key) ? base[key] : default(TItem); }
    }
  }
}
