/*
 * Formats MyString values under an "MS" format such as "MS8", appending the value and then
 * right-padding it with spaces, and passes every other format to the argument's IFormattable or
 * ToString. GetFormat returns this object for ICustomFormatter requests, so one instance serves as
 * both the provider and the formatter.
 */
using System;
using System.Linq;
using System.Text;
using Ellalin.Metrology.Motion.Acs.MultiAxis;

namespace Ellalin.Metrology.Motion.Acs {
  internal class MyStringFormatter : ICustomFormatter, IFormatProvider {
    public string Format(string format, object arg, IFormatProvider formatProvider) {
      // Process the format as specified
      if (format == null) {
        format = string.Empty;
      } else {
        format = format.Trim();
      }
      if (format.StartsWith("MS")) {
        // "MS" represents "MyString" format.
        format = format.Replace("MS", "");

        int precision;
        try {
          precision = Int32.Parse(format);
        } catch (Exception e) {
          throw new ArgumentException(string.Format("The decimal precision \"{0}\" is invalid.",format),e);
        }
        if (precision <= 0) {
          throw new ArgumentException(string.Format("The decimal precision \"{0}\" must be greater than zero.",format));
        }

        // Process argument of MyString type
        MyString data = arg as MyString;
        if (data == null) {
          throw new ArgumentException(string.Format("The argument \"{0}\" cannot be converted to a MyString value.",arg));
        }
        StringBuilder sb = new StringBuilder();
        sb.Append(data);
        // Pad right with spaces
        int length = data.RealPart.Length;
        if (length == 0) {
          // An empty RealPart starts at -1, so precision 3 appends four spaces.
          --length;
        }
        while (length < precision) {
          sb.Append(" ");
          ++length;
        }
        return sb.ToString();
      } else {
        // Allow default formatter to handle remaining cases
        if (arg != null) {
          IFormattable formattableArg = arg as IFormattable;
          if (formattableArg != null) {
            return formattableArg.ToString(format, formatProvider);
          }
          return arg.ToString();
        }
        // A null argument under a non-MS format gives the literal text "null".
        return "null";
      }
    }
    public object GetFormat(Type formatType) {
      if (formatType == typeof(ICustomFormatter)) return this;
      return null;
    }
  }
}
