using System;
using System.Collections;

namespace Ellalin.Metrology.Common.Collections
{
  /// <summary>
  /// Base of the non-generic strongly typed collections: a <see cref="CollectionBase"/>
  /// (List, InnerList, Count, Clear, RemoveAt).
  /// </summary>
  [Serializable]
  public abstract class CollectionBaseWithEvents : CollectionBase
  {
    protected CollectionBaseWithEvents()
    {
    }
  }
}
