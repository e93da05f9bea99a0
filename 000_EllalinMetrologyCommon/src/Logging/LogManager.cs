using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Common.Logging
{
  /// <summary>
  /// Hands out the loggers, one per type; messages go to System.Diagnostics.Trace.
  /// </summary>
  public static class LogManager
  {
    private static readonly Dictionary<string, ILog> loggers = new Dictionary<string, ILog>();

    /// <summary>
    /// Returns the logger of the given type.
    /// </summary>
    public static ILog GetLogger(Type type)
    {
      if (type == null)
        throw new ArgumentNullException("type");

      string name = type.FullName;
      lock (loggers)
      {
        ILog log;
        if (!loggers.TryGetValue(name, out log))
        {
          log = new TraceLog(name);
          loggers.Add(name, log);
        }
        return log;
      }
    }
  }
}
