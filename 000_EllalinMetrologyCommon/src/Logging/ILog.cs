/*
 * The logging contract that LogManager hands out, one logger per type. Each of the five levels has
 * a plain message overload, a message with an exception and a composite-format overload.
 */
using System;

namespace Ellalin.Metrology.Common.Logging
{
  /// <summary>
  /// A named logger with the levels Trace, Debug, Info, Warn and Error.
  /// </summary>
  public interface ILog
  {
    /// <summary>
    /// Callers can check these before building a costly message. TraceLog answers true for every
    /// level.
    /// </summary>
    bool IsTraceEnabled { get; }
    bool IsDebugEnabled { get; }
    bool IsInfoEnabled { get; }
    bool IsWarnEnabled { get; }
    bool IsErrorEnabled { get; }

    void Trace(object message);
    void Trace(object message, Exception exception);
    void TraceFormat(string format, params object[] args);

    void Debug(object message);
    void Debug(object message, Exception exception);
    void DebugFormat(string format, params object[] args);
    /// <summary>
    /// Only Debug has an overload that takes a format provider. The other Format methods in
    /// TraceLog use the invariant culture.
    /// </summary>
    void DebugFormat(IFormatProvider provider, string format, params object[] args);

    void Info(object message);
    void Info(object message, Exception exception);
    void InfoFormat(string format, params object[] args);

    void Warn(object message);
    void Warn(object message, Exception exception);
    void WarnFormat(string format, params object[] args);

    void Error(object message);
    void Error(object message, Exception exception);
    void ErrorFormat(string format, params object[] args);
  }
}
