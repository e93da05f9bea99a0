using System;
using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Common.Collections
{
  /// <summary>
  /// A list of types.
  /// </summary>
  [Serializable]
  public class TypeCollection : Collection<Type>
  {
  }
}
