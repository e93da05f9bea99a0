using System;
using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Common
{
  /// <summary>
  /// A list of INI sections, in file order.
  /// </summary>
  public class IniSectionCollection : Collection<IniSection>
  {
    /// <summary>
    /// Appends all sections of the given collection.
    /// </summary>
    public void AddRange(IniSectionCollection sections)
    {
      if (sections == null)
        throw new ArgumentNullException("sections");

      foreach (IniSection section in sections)
        Add(section);
    }
  }
}
