using System;
using System.Configuration;

namespace Ellalin.Metrology.Common.Configuration
{
  /// <summary>
  /// The sections of a .NET configuration file other than the application's own
  /// (&lt;configuration&gt; with &lt;configSections&gt; declaring each section type).
  /// </summary>
  public class FileConfigurationSource
  {
    private readonly string fileName;
    private readonly object syncRoot = new object();
    private System.Configuration.Configuration configuration;

    /// <param name="fileName">path of the configuration file.</param>
    public FileConfigurationSource(string fileName)
    {
      if (fileName == null)
        throw new ArgumentNullException("fileName");

      this.fileName = fileName;
    }

    /// <summary>
    /// The section of the given name, null when the file does not have it.
    /// </summary>
    public System.Configuration.ConfigurationSection GetSection(string sectionName)
    {
      lock (this.syncRoot)
      {
        if (this.configuration == null)
        {
          ExeConfigurationFileMap map = new ExeConfigurationFileMap();
          map.ExeConfigFilename = this.fileName;
          this.configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }
        return this.configuration.GetSection(sectionName);
      }
    }
  }
}
