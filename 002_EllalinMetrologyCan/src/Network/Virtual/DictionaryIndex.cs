using System;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    /// <summary>
    /// Key of a virtual node's dictionary entry: index and subindex, compared by value.
    /// </summary>
    internal struct DictionaryIndex : IEquatable<DictionaryIndex>
    {
        public int Index;
        public int SubIndex;

        public bool Equals(DictionaryIndex other)
        {
            return this.Index == other.Index && this.SubIndex == other.SubIndex;
        }

        public override bool Equals(object obj)
        {
            return obj is DictionaryIndex && Equals((DictionaryIndex)obj);
        }

        public override int GetHashCode()
        {
            return (this.Index << 8) ^ this.SubIndex;
        }
    }
}
