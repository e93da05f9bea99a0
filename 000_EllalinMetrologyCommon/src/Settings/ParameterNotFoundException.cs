using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Common.Settings
{
  /// <summary>
  /// A required key is missing from a configuration section.
  /// </summary>
  [Serializable]
  public class ParameterNotFoundException : Exception
  {
    public ParameterNotFoundException()
    {
    }

    /// <param name="parameterName">name of the missing key.</param>
    public ParameterNotFoundException(string parameterName)
      : base(string.Format("Configuration parameter \"{0}\" not found.", parameterName))
    {
    }

    protected ParameterNotFoundException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
