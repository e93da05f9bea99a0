namespace Ellalin.Metrology.Common
{
    using System;
    using System.Text;

    /// <summary>
    /// Formats exceptions into one text for logs: an optional leading message, then for the
    /// exception and each inner exception its type, message and stack trace.
    /// </summary>
    public static class ExceptionFormatter
    {
        /// <summary>
        /// Describes the exception and its inner exceptions.
        /// </summary>
        public static string FormatDescription(Exception exception)
        {
            return FormatDescription(null, exception);
        }

        /// <summary>
        /// Describes the exception and its inner exceptions after the given message.
        /// </summary>
        public static string FormatDescription(string message, Exception exception)
        {
            StringBuilder text = new StringBuilder();
            if (!string.IsNullOrEmpty(message))
            {
                text.AppendLine(message);
            }

            int depth = 0;
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (depth > 0)
                {
                    text.Append("Inner exception ").Append(depth).Append(": ");
                }

                text.Append(current.GetType().FullName).Append(": ").AppendLine(current.Message);
                if (!string.IsNullOrEmpty(current.StackTrace))
                {
                    text.AppendLine(current.StackTrace);
                }

                depth++;
            }

            return text.ToString().TrimEnd();
        }
    }
}
