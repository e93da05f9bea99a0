using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Common
{
  /// <summary>
  /// The entries of an INI section, in file order.
  /// </summary>
  public class IniKeyCollection : Collection<IniKey>
  {
  }
}
