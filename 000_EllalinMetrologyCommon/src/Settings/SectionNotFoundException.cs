using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Common.Settings
{
  /// <summary>
  /// A required section is missing from a settings file.
  /// </summary>
  [Serializable]
  public class SectionNotFoundException : Exception
  {
    public SectionNotFoundException()
    {
    }

    /// <param name="sectionName">name of the missing section.</param>
    public SectionNotFoundException(string sectionName)
      : base(string.Format("Configuration section \"{0}\" not found.", sectionName))
    {
    }

    /// <param name="sectionName">name of the missing section.</param>
    /// <param name="message">what the section was needed for.</param>
    public SectionNotFoundException(string sectionName, string message)
      : base(string.Format("Configuration section \"{0}\" not found: {1}", sectionName, message))
    {
    }

    protected SectionNotFoundException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
