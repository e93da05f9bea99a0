using System;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// An object index listed in one of a DCF's supported-object sections, with the section's category.
    /// </summary>
    public class SupportedObject
    {
        private readonly ushort index;
        private readonly DictionaryObjectCategory category;

        [CLSCompliant(false)]
        public SupportedObject(ushort index, DictionaryObjectCategory category)
        {
            this.index = index;
            this.category = category;
        }

        [CLSCompliant(false)]
        public ushort Index
        {
            get { return this.index; }
        }

        public DictionaryObjectCategory Category
        {
            get { return this.category; }
        }
    }
}
