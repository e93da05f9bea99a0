using System;
using System.IO;
using System.Text;

namespace Ellalin.Metrology.Common
{
  /// <summary>
  /// An INI file (as used by CANopen EDS/DCF files): [section] lines, key=value lines, ';' comment lines.
  /// Sections and keys keep their file order; names are looked up regardless of case.
  /// </summary>
  public class IniFile
  {
    private string fileName;
    private readonly IniSectionCollection sections = new IniSectionCollection();

    /// <summary>
    /// An empty INI file without file name.
    /// </summary>
    public IniFile()
    {
      this.fileName = string.Empty;
    }

    /// <summary>
    /// Reads the given INI file.
    /// </summary>
    public IniFile(string fileName)
    {
      if (fileName == null)
        throw new ArgumentNullException("fileName");

      this.fileName = fileName;
      Read(File.ReadAllLines(fileName));
    }

    /// <summary>File the INI file is read from and saved to.</summary>
    public string FileName
    {
      get { return this.fileName; }
      set { this.fileName = value; }
    }

    /// <summary>The sections, in file order.</summary>
    public IniSectionCollection Sections
    {
      get { return this.sections; }
    }

    /// <summary>
    /// The section of the given name (case ignored), null when there is none.
    /// </summary>
    public IniSection GetSection(string name)
    {
      return GetSection(name, true);
    }

    /// <summary>
    /// The section of the given name, null when there is none.
    /// </summary>
    /// <param name="name">section name, without brackets.</param>
    /// <param name="ignoreCase">whether the case of the name may differ.</param>
    public IniSection GetSection(string name, bool ignoreCase)
    {
      if (name == null)
        return null;

      StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
      foreach (IniSection section in this.sections)
      {
        if (string.Equals(section.Name, name, comparison))
          return section;
      }
      return null;
    }

    /// <summary>
    /// Appends a section.
    /// </summary>
    public void AddSection(IniSection section)
    {
      if (section == null)
        throw new ArgumentNullException("section");

      this.sections.Add(section);
    }

    /// <summary>
    /// Writes all sections to <see cref="FileName"/>.
    /// </summary>
    public void Save()
    {
      if (string.IsNullOrEmpty(this.fileName))
        throw new InvalidOperationException("The INI file has no file name.");

      StringBuilder text = new StringBuilder();
      foreach (IniSection section in this.sections)
      {
        if (section.Comment.Length > 0)
        {
          foreach (string line in section.Comment.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
            text.Append(';').Append(line).AppendLine();
        }

        text.Append('[').Append(section.Name).Append(']').AppendLine();
        foreach (IniKey key in section.Keys)
          text.Append(key.Key).Append('=').Append(key.Value).AppendLine();
        text.AppendLine();
      }

      File.WriteAllText(this.fileName, text.ToString(), new UTF8Encoding(false));
    }

    private void Read(string[] lines)
    {
      IniSection current = null;
      foreach (string rawLine in lines)
      {
        string line = rawLine.Trim();
        if (line.Length == 0 || line[0] == ';')
          continue;

        if (line[0] == '[')
        {
          int end = line.IndexOf(']');
          string name = (end > 0 ? line.Substring(1, end - 1) : line.Substring(1)).Trim();
          current = GetSection(name);
          if (current == null)
          {
            current = new IniSection(name, string.Empty);
            this.sections.Add(current);
          }
          continue;
        }

        int equals = line.IndexOf('=');
        if (current == null || equals <= 0)
          continue; // neither a section nor an entry of one

        current.AddKey(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim());
      }
    }
  }
}
