using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Common.Collections
{
  /// <summary>
  /// A <see cref="Collection{T}"/> that tells of its changes by events and can refuse null items
  /// and duplicates.
  /// </summary>
  [Serializable]
  public class CollectionWithEvents<T> : Collection<T>
  {
    private readonly bool allowNull;
    private readonly bool allowDuplicates;

    /// <summary>Raised before all items are removed by Clear.</summary>
    [field: NonSerialized]
    public event EventHandler Clearing;

    /// <summary>Raised after an item is inserted.</summary>
    [field: NonSerialized]
    public event EventHandler<CollectionItemEventArgs<T>> Inserted;

    /// <summary>Raised after an item is removed.</summary>
    [field: NonSerialized]
    public event EventHandler<CollectionItemEventArgs<T>> Removed;

    /// <summary>Raised after an item is replaced by another.</summary>
    [field: NonSerialized]
    public event EventHandler<ValueChangedEventArgs<T>> Replaced;

    /// <summary>
    /// A collection accepting null items and duplicates.
    /// </summary>
    public CollectionWithEvents()
      : this(true, true)
    {
    }

    /// <param name="allowNull">whether null items may be added.</param>
    /// <param name="allowDuplicates">whether an item may be added twice.</param>
    public CollectionWithEvents(bool allowNull, bool allowDuplicates)
    {
      this.allowNull = allowNull;
      this.allowDuplicates = allowDuplicates;
    }

    /// <summary>
    /// The first item that matches the predicate, default(T) when none does.
    /// </summary>
    public T Find(Predicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException("match");

      foreach (T item in Items)
      {
        if (match(item))
          return item;
      }
      return default(T);
    }

    /// <summary>
    /// All items that match the predicate, in order.
    /// </summary>
    public List<T> FindAll(Predicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException("match");

      List<T> result = new List<T>();
      foreach (T item in Items)
      {
        if (match(item))
          result.Add(item);
      }
      return result;
    }

    protected override void InsertItem(int index, T item)
    {
      CheckItem(item, -1);
      base.InsertItem(index, item);

      EventHandler<CollectionItemEventArgs<T>> handler = Inserted;
      if (handler != null)
        handler(this, new CollectionItemEventArgs<T>(item));
    }

    protected override void SetItem(int index, T item)
    {
      CheckItem(item, index);
      T oldItem = Items[index];
      base.SetItem(index, item);

      EventHandler<ValueChangedEventArgs<T>> handler = Replaced;
      if (handler != null)
        handler(this, new ValueChangedEventArgs<T>(oldItem, item));
    }

    protected override void RemoveItem(int index)
    {
      T item = Items[index];
      base.RemoveItem(index);

      EventHandler<CollectionItemEventArgs<T>> handler = Removed;
      if (handler != null)
        handler(this, new CollectionItemEventArgs<T>(item));
    }

    protected override void ClearItems()
    {
      EventHandler handler = Clearing;
      if (handler != null)
        handler(this, EventArgs.Empty);

      base.ClearItems();
    }

    private void CheckItem(T item, int replacedIndex)
    {
      if (!this.allowNull && item == null)
        throw new ArgumentNullException("item", "The collection does not accept null items.");

      if (!this.allowDuplicates)
      {
        int index = IndexOf(item);
        if (index >= 0 && index != replacedIndex)
          throw new ArgumentException("The collection already contains the item.", "item");
      }
    }
  }
}
