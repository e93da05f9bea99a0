using System;
using System.Globalization;
using System.Xml;

namespace Ellalin.Metrology.Common.Settings
{
  /// <summary>
  /// The sections of one settings file. The file is plain XML:
  /// <code>
  /// &lt;Configuration&gt;
  ///   &lt;Section name="Can"&gt;
  ///     &lt;Key name="NetworkType" value="Virtual"/&gt;
  ///     &lt;Section name="Objective" id="1"&gt; ... &lt;/Section&gt;
  ///   &lt;/Section&gt;
  /// &lt;/Configuration&gt;
  /// </code>
  /// </summary>
  public class ConfigurationSettings
  {
    private const string RootElement = "Configuration";
    private const string SectionElement = "Section";
    private const string KeyElement = "Key";

    private readonly string fileName;
    private readonly ConfigurationSectionCollection sections = new ConfigurationSectionCollection();

    /// <summary>
    /// Reads the given settings file.
    /// </summary>
    public ConfigurationSettings(string fileName)
    {
      if (fileName == null)
        throw new ArgumentNullException("fileName");

      this.fileName = fileName;

      XmlDocument document = new XmlDocument();
      document.Load(fileName);

      XmlElement root = document.DocumentElement;
      if (root == null || root.Name != RootElement)
      {
        throw new XmlException(string.Format(CultureInfo.InvariantCulture,
          "Settings file \"{0}\" has no <{1}> root element.", fileName, RootElement));
      }

      foreach (XmlNode node in root.ChildNodes)
      {
        XmlElement element = node as XmlElement;
        if (element != null && element.Name == SectionElement)
          this.sections.Add(ReadSection(element));
      }
    }

    /// <summary>Name of the file the settings were read from.</summary>
    public string FileName
    {
      get { return this.fileName; }
    }

    /// <summary>The top-level sections.</summary>
    public ConfigurationSectionCollection Sections
    {
      get { return this.sections; }
    }

    /// <summary>
    /// Returns the section at the given path (names separated by '\' or '/', a leading separator ignored),
    /// null when there is none.
    /// </summary>
    public ConfigurationSection GetSection(string path)
    {
      return ConfigurationSection.FindSection(this.sections, path);
    }

    private static ConfigurationSection ReadSection(XmlElement element)
    {
      ConfigurationSection section = new ConfigurationSection(element.GetAttribute("name"), element.GetAttribute("id"));
      foreach (XmlNode node in element.ChildNodes)
      {
        XmlElement child = node as XmlElement;
        if (child == null)
          continue;

        if (child.Name == SectionElement)
          section.Sections.Add(ReadSection(child));
        else if (child.Name == KeyElement)
          section.AddKey(child.GetAttribute("name"), child.GetAttribute("value"));
      }
      return section;
    }
  }
}
