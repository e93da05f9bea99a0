/*
 * A formatted number kept as text, split at its decimal separator. RealPart is the text after the
 * separator (empty when there is none); MyStringFormatter pads on it so that decimal separators
 * line up in the columns CDataMatrix writes.
 */
using System;
using System.Globalization;

namespace Ellalin.Metrology.Motion.Acs.MultiAxis
{
    internal class MyString
    {
        private readonly string text;
        private readonly string realPart;

        public MyString(string text)
        {
            this.text = text ?? string.Empty;
            string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            int index = this.text.IndexOf(separator, StringComparison.Ordinal);
            this.realPart = index < 0 ? string.Empty : this.text.Substring(index + separator.Length);
        }

        /// <summary>
        /// The digits after the decimal separator.
        /// </summary>
        public string RealPart
        {
            get { return this.realPart; }
        }

        public override string ToString()
        {
            return this.text;
        }
    }
}
