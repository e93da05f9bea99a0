using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Common.Settings
{
  /// <summary>
  /// The child sections of a section (or the top-level sections of a settings file), in file order.
  /// </summary>
  public class ConfigurationSectionCollection : Collection<ConfigurationSection>
  {
  }
}
