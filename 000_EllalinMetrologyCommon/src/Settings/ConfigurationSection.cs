using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Ellalin.Metrology.Common.Settings
{
  /// <summary>
  /// A named section of a settings file: key/value entries and nested sections.
  /// Key and section names are matched case-insensitively.
  /// </summary>
  public class ConfigurationSection
  {
    private static readonly char[] PathSeparators = new char[] { '\\', '/' };

    private readonly string name;
    private readonly string sectionId;
    private readonly List<ConfigurationKey> keys = new List<ConfigurationKey>();
    private readonly ConfigurationSectionCollection sections = new ConfigurationSectionCollection();

    /// <summary>
    /// Creates an empty section without id.
    /// </summary>
    public ConfigurationSection(string name)
      : this(name, string.Empty)
    {
    }

    /// <summary>
    /// Creates an empty section with the given id.
    /// </summary>
    internal ConfigurationSection(string name, string sectionId)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      this.name = name;
      this.sectionId = sectionId ?? string.Empty;
    }

    /// <summary>Name of the section.</summary>
    public string Name
    {
      get { return this.name; }
    }

    /// <summary>Id of the section ("" when the file gives none).</summary>
    public string SectionId
    {
      get { return this.sectionId; }
    }

    /// <summary>The nested sections.</summary>
    public ConfigurationSectionCollection Sections
    {
      get { return this.sections; }
    }

    /// <summary>The key/value entries, in file order.</summary>
    public ReadOnlyCollection<ConfigurationKey> Parameters
    {
      get { return this.keys.AsReadOnly(); }
    }

    /// <summary>
    /// Text of the given key, null when the key is absent.
    /// </summary>
    public string this[string key]
    {
      get { return GetValue(key); }
    }

    /// <summary>
    /// Adds an entry, or replaces the value of an entry of the same name.
    /// </summary>
    public void AddKey(string key, string value)
    {
      if (key == null)
        throw new ArgumentNullException("key");

      ConfigurationKey entry = FindKey(key);
      if (entry != null)
        entry.Value = value;
      else
        this.keys.Add(new ConfigurationKey(key, value));
    }

    /// <summary>
    /// Returns the nested section at the given path (names separated by '\' or '/', a leading separator ignored),
    /// null when there is none.
    /// </summary>
    public ConfigurationSection GetSection(string path)
    {
      return FindSection(this.sections, path);
    }

    /// <summary>
    /// Text of the given key, null when the key is absent.
    /// </summary>
    public string GetValue(string key)
    {
      ConfigurationKey entry = FindKey(key);
      return entry == null ? null : entry.Value;
    }

    /// <summary>
    /// Text of the given key, the default when the key is absent.
    /// </summary>
    public string GetValue(string key, string defaultValue)
    {
      string value = GetValue(key);
      return value ?? defaultValue;
    }

    public int GetValue(string key, int defaultValue)
    {
      return GetValue<int>(key, defaultValue);
    }

    public double GetValue(string key, double defaultValue)
    {
      return GetValue<double>(key, defaultValue);
    }

    public bool GetValue(string key, bool defaultValue)
    {
      return GetValue<bool>(key, defaultValue);
    }

    public byte GetValue(string key, byte defaultValue)
    {
      return GetValue<byte>(key, defaultValue);
    }

    /// <summary>
    /// Value of the given key converted to T; default(T) when the key is absent.
    /// </summary>
    public T GetValue<T>(string key)
    {
      return GetValue<T>(key, default(T));
    }

    /// <summary>
    /// Value of the given key converted to T; the default when the key is absent or empty.
    /// </summary>
    public T GetValue<T>(string key, T defaultValue)
    {
      return (T)GetValue(key, typeof(T), defaultValue);
    }

    /// <summary>
    /// Value of the given key converted to the given type (enum names case-insensitive, numbers in invariant
    /// culture, integers also as hex with a 0x prefix); the default when the key is absent or empty.
    /// </summary>
    public object GetValue(string key, Type type, object defaultValue)
    {
      if (type == null)
        throw new ArgumentNullException("type");

      string text = GetValue(key);
      if (text == null || (text.Trim().Length == 0 && type != typeof(string)))
        return defaultValue;

      try
      {
        return ConvertValue(text, type);
      }
      catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is InvalidCastException)
      {
        throw new FormatException(string.Format(CultureInfo.InvariantCulture,
          "Value \"{0}\" of key \"{1}\" in section \"{2}\" is not a valid {3}.", text, key, this.name, type.Name), ex);
      }
    }

    /// <summary>
    /// Finds the section at the given path among the given sections.
    /// </summary>
    internal static ConfigurationSection FindSection(ConfigurationSectionCollection sections, string path)
    {
      if (path == null)
        return null;

      string[] names = path.Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries);
      if (names.Length == 0)
        return null;

      ConfigurationSection current = null;
      ConfigurationSectionCollection children = sections;
      foreach (string name in names)
      {
        current = null;
        foreach (ConfigurationSection child in children)
        {
          if (string.Equals(child.Name, name.Trim(), StringComparison.OrdinalIgnoreCase))
          {
            current = child;
            break;
          }
        }

        if (current == null)
          return null;

        children = current.Sections;
      }
      return current;
    }

    private ConfigurationKey FindKey(string key)
    {
      if (key == null)
        return null;

      foreach (ConfigurationKey entry in this.keys)
      {
        if (string.Equals(entry.Key, key, StringComparison.OrdinalIgnoreCase))
          return entry;
      }
      return null;
    }

    private static object ConvertValue(string text, Type type)
    {
      Type target = Nullable.GetUnderlyingType(type) ?? type;
      string trimmed = text.Trim();

      if (target == typeof(string) || target == typeof(object))
        return text;

      if (target.IsEnum)
        return Enum.Parse(target, trimmed, true);

      if (target == typeof(bool))
        return bool.Parse(trimmed);

      if (IsInteger(target) && trimmed.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
      {
        ulong hex = ulong.Parse(trimmed.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        return Convert.ChangeType(hex, target, CultureInfo.InvariantCulture);
      }

      if (target == typeof(double))
        return double.Parse(trimmed, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);

      if (target == typeof(float))
        return float.Parse(trimmed, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);

      if (target == typeof(TimeSpan))
        return TimeSpan.Parse(trimmed, CultureInfo.InvariantCulture);

      return Convert.ChangeType(trimmed, target, CultureInfo.InvariantCulture);
    }

    private static bool IsInteger(Type type)
    {
      return type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort)
        || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong);
    }
  }
}
