namespace Ellalin.Metrology.Common
{
  /// <summary>
  /// One key=value line of an INI section.
  /// </summary>
  public class IniKey
  {
    private string key;
    private string value;

    /// <summary>
    /// An empty entry.
    /// </summary>
    public IniKey()
      : this(string.Empty, string.Empty)
    {
    }

    public IniKey(string key, string value)
    {
      this.key = key;
      this.value = value;
    }

    /// <summary>Name of the entry, as written in the file.</summary>
    public string Key
    {
      get { return this.key; }
      set { this.key = value; }
    }

    /// <summary>Text after the '='.</summary>
    public string Value
    {
      get { return this.value; }
      set { this.value = value; }
    }
  }
}
