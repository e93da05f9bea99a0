using System;
using System.Globalization;

namespace Ellalin.Metrology.Can
{
    /// <summary>
    /// Identifies an entry of a CAN node's object dictionary by index and subindex, with a display
    /// name and a flag telling whether the entry must exist in the node's dictionary.
    /// Two instances are equal when index and subindex are equal.
    /// </summary>
    public class CanIndex
    {
        private const string SubIndexDelimiter = "sub";

        private UInt16 index;
        private byte subIndex;
        private bool isRequired;
        private string displayName;

        [CLSCompliant(false)]
        public CanIndex(UInt16 index, byte subIndex, bool isRequired, string displayName)
        {
            this.index = index;
            this.subIndex = subIndex;
            this.isRequired = isRequired;
            this.displayName = displayName;
        }

        public CanIndex(CanIndex other)
            : this(other.Index, other.SubIndex, other.IsRequired, other.DisplayName)
        {
        }

        [CLSCompliant(false)]
        public UInt16 Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public byte SubIndex
        {
            get { return this.subIndex; }
            set { this.subIndex = value; }
        }

        public bool IsRequired
        {
            get { return this.isRequired; }
        }

        public string DisplayName
        {
            get { return this.displayName; }
        }

        /// <summary>
        /// Returns true if this entry has the given index and subindex.
        /// </summary>
        public bool MatchesIndex(int index, int subIndex)
        {
            return this.index == index && this.subIndex == subIndex;
        }

        /// <summary>
        /// Parses the DCF section form "1018sub1" (hexadecimal, an optional 0x prefix); a plain
        /// "1018" means subindex 0. Throws <see cref="FormatException"/> on other text.
        /// </summary>
        public static CanIndex Parse(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            string text = value.Trim();
            int pos = text.IndexOf(SubIndexDelimiter, StringComparison.OrdinalIgnoreCase);
            string indexText = pos < 0 ? text : text.Substring(0, pos);
            string subIndexText = pos < 0 ? "0" : text.Substring(pos + SubIndexDelimiter.Length);
            return new CanIndex(
                UInt16.Parse(StripHexPrefix(indexText), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture),
                Byte.Parse(StripHexPrefix(subIndexText), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture),
                true, string.Empty);
        }

        private static string StripHexPrefix(string text)
        {
            text = text.Trim();
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? text.Substring(2) : text;
        }

        public override bool Equals(object obj)
        {
            CanIndex other = obj as CanIndex;
            return !ReferenceEquals(other, null) && other.index == this.index && other.subIndex == this.subIndex;
        }

        public override int GetHashCode()
        {
            return (this.index << 8) | this.subIndex;
        }

        public static bool operator ==(CanIndex left, CanIndex right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(CanIndex left, CanIndex right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return this.index.ToString("X") + SubIndexDelimiter + this.subIndex.ToString("X");
        }
    }
}
