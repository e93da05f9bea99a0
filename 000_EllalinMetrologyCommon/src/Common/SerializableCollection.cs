namespace Ellalin.Metrology.Common
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A collection the XmlSerializer can write and fill. Built on a list, it wraps that list
    /// (items added during deserialization go into it) instead of copying it.
    /// </summary>
    public class SerializableCollection<T> : Collection<T>
    {
        public SerializableCollection()
        {
        }

        public SerializableCollection(IList<T> list)
            : base(list)
        {
        }
    }
}
