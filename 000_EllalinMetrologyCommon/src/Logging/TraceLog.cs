/*
 * Implements ILog by turning each call into one line on System.Diagnostics.Trace. Every public
 * member passes its level to Write, either directly or through WriteFormat, which formats the text
 * first and passes no exception. IsEnabled is true for every level, so the trace listeners decide
 * what is kept. LogManager creates one instance per type full name and shares it between callers.
 */
using System;
using System.Globalization;
using System.Threading;

namespace Ellalin.Metrology.Common.Logging
{
  /// <summary>
  /// ILog writing each message as one line to System.Diagnostics.Trace.
  /// </summary>
  internal class TraceLog : ILog
  {
    /// <summary>
    /// Full name of the logger's type, written on each line after the level.
    /// </summary>
    private readonly string name;

    public TraceLog(string name)
    {
      this.name = name;
    }

    public bool IsTraceEnabled { get { return IsEnabled(LogLevel.Trace); } }
    public bool IsDebugEnabled { get { return IsEnabled(LogLevel.Debug); } }
    public bool IsInfoEnabled { get { return IsEnabled(LogLevel.Info); } }
    public bool IsWarnEnabled { get { return IsEnabled(LogLevel.Warn); } }
    public bool IsErrorEnabled { get { return IsEnabled(LogLevel.Error); } }

    public void Trace(object message) { Write(LogLevel.Trace, message, null); }
    public void Trace(object message, Exception exception) { Write(LogLevel.Trace, message, exception); }
    public void TraceFormat(string format, params object[] args) { WriteFormat(LogLevel.Trace, null, format, args); }

    public void Debug(object message) { Write(LogLevel.Debug, message, null); }
    public void Debug(object message, Exception exception) { Write(LogLevel.Debug, message, exception); }
    public void DebugFormat(string format, params object[] args) { WriteFormat(LogLevel.Debug, null, format, args); }
    public void DebugFormat(IFormatProvider provider, string format, params object[] args) { WriteFormat(LogLevel.Debug, provider, format, args); }

    public void Info(object message) { Write(LogLevel.Info, message, null); }
    public void Info(object message, Exception exception) { Write(LogLevel.Info, message, exception); }
    public void InfoFormat(string format, params object[] args) { WriteFormat(LogLevel.Info, null, format, args); }

    public void Warn(object message) { Write(LogLevel.Warn, message, null); }
    public void Warn(object message, Exception exception) { Write(LogLevel.Warn, message, exception); }
    public void WarnFormat(string format, params object[] args) { WriteFormat(LogLevel.Warn, null, format, args); }

    public void Error(object message) { Write(LogLevel.Error, message, null); }
    public void Error(object message, Exception exception) { Write(LogLevel.Error, message, exception); }
    public void ErrorFormat(string format, params object[] args) { WriteFormat(LogLevel.Error, null, format, args); }

    /// <summary>
    /// Every level is written; the trace listeners decide what is kept.
    /// </summary>
    private static bool IsEnabled(LogLevel messageLevel)
    {
      return true;
    }

    private void WriteFormat(LogLevel messageLevel, IFormatProvider provider, string format, object[] args)
    {
      if (!IsEnabled(messageLevel))
        return;

      string message;
      try
      {
        // Uses the invariant culture unless a provider is given. A null args array becomes empty,
        // so a format with placeholders then throws FormatException and falls to the catch below.
        message = string.Format(provider ?? CultureInfo.InvariantCulture, format, args ?? new object[0]);
      }
      catch (FormatException)
      {
        // a bad format string must not break the caller: write it as it stands
        message = format;
      }
      Write(messageLevel, message, null);
    }

    private void Write(LogLevel messageLevel, object message, Exception exception)
    {
      if (!IsEnabled(messageLevel))
        return;

      // Line layout: local time to the millisecond, then the managed thread id in brackets, the
      // level in upper case, the logger name and the message. For example, a Warn from thread 7 on
      // logger A.B gives "... [7] WARN A.B - text".
      string text = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3} - {4}",
        DateTime.Now, Thread.CurrentThread.ManagedThreadId, messageLevel.ToString().ToUpperInvariant(), this.name, message);
      // The exception's ToString, with its type, message and stack trace, follows on the next
      // lines.
      if (exception != null)
        text += Environment.NewLine + exception;

      System.Diagnostics.Trace.WriteLine(text);
    }
  }
}
