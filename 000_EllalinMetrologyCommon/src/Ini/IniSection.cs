using System;

namespace Ellalin.Metrology.Common
{
  /// <summary>
  /// A [section] of an INI file with its key=value entries.
  /// </summary>
  public class IniSection
  {
    private readonly string name;
    private readonly string comment;
    private readonly IniKeyCollection keys = new IniKeyCollection();

    /// <param name="name">section name, without the brackets.</param>
    /// <param name="comment">comment written on the line before the section, empty for none.</param>
    public IniSection(string name, string comment)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      this.name = name;
      this.comment = comment ?? string.Empty;
    }

    /// <summary>Section name, without the brackets.</summary>
    public string Name
    {
      get { return this.name; }
    }

    /// <summary>Comment written on the line before the section.</summary>
    internal string Comment
    {
      get { return this.comment; }
    }

    /// <summary>The entries, in file order.</summary>
    public IniKeyCollection Keys
    {
      get { return this.keys; }
    }

    /// <summary>
    /// Appends an entry; an entry of the same name (case ignored) gets the new value instead.
    /// </summary>
    public void AddKey(string key, string value)
    {
      if (key == null)
        throw new ArgumentNullException("key");

      foreach (IniKey entry in this.keys)
      {
        if (string.Equals(entry.Key, key, StringComparison.OrdinalIgnoreCase))
        {
          entry.Value = value ?? string.Empty;
          return;
        }
      }
      this.keys.Add(new IniKey(key, value ?? string.Empty));
    }
  }
}
