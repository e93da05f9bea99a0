namespace Ellalin.Metrology.Common.Logging
{
  /// <summary>
  /// Levels of a log message, lowest first.
  /// </summary>
  internal enum LogLevel
  {
    Trace,
    Debug,
    Info,
    Warn,
    Error
  }
}
