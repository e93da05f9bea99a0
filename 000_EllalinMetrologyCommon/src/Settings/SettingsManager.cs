using System;
using System.Collections.Generic;
using System.IO;

namespace Ellalin.Metrology.Common.Settings
{
  /// <summary>
  /// Keeps the settings files read so far, so that each file is read once.
  /// </summary>
  public sealed class SettingsManager
  {
    private static readonly SettingsManager instance = new SettingsManager();

    private readonly Dictionary<string, ConfigurationSettings> settings =
      new Dictionary<string, ConfigurationSettings>(StringComparer.OrdinalIgnoreCase);

    private SettingsManager()
    {
    }

    /// <summary>The one settings manager.</summary>
    public static SettingsManager Instance
    {
      get { return instance; }
    }

    /// <summary>
    /// The settings of the given file, read on first use.
    /// </summary>
    public ConfigurationSettings this[string fileName]
    {
      get
      {
        if (fileName == null)
          throw new ArgumentNullException("fileName");

        string key = Path.GetFullPath(fileName);
        lock (this.settings)
        {
          ConfigurationSettings result;
          if (!this.settings.TryGetValue(key, out result))
          {
            result = new ConfigurationSettings(fileName);
            this.settings.Add(key, result);
          }
          return result;
        }
      }
    }
  }
}
