namespace Ellalin.Metrology.Common.Settings
{
  /// <summary>
  /// One key/value entry of a configuration section.
  /// </summary>
  public class ConfigurationKey
  {
    private readonly string key;
    private string value;

    internal ConfigurationKey(string key, string value)
    {
      this.key = key;
      this.value = value;
    }

    /// <summary>Name of the entry.</summary>
    public string Key
    {
      get { return this.key; }
    }

    /// <summary>Text of the entry.</summary>
    public string Value
    {
      get { return this.value; }
      internal set { this.value = value; }
    }
  }
}
