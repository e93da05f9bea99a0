using System.Collections.Generic;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    /// <summary>
    /// Collection of VirtualDictionaryEntry's
    /// </summary>
    internal class VirtualDictionaryEntryCollection : KeyedCollectionWithEvents<DictionaryIndex, VirtualDictionaryEntry>
    {
        /// <summary>
        /// Intantiates a new instance of the VirtualDictionaryEntryCollection class.
        /// </summary>
        public VirtualDictionaryEntryCollection() : base(null, 0)
        { 
        }

        /// <summary>
        /// Returns the unique key to use, which is the Dictionary Index itself.
        /// </summary>
        /// <param name="item">Dictionary Entry</param>
        /// <returns>Dictionary Index</returns>
        protected override DictionaryIndex GetKeyForItem(VirtualDictionaryEntry item)
        {
            return item != null ? item.Index : default(DictionaryIndex);
        }
    }
}
