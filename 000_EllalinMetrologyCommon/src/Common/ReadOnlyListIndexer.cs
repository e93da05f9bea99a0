namespace Ellalin.Metrology.Common
{
    using System.Collections.Generic;

    /// <summary>
    /// Gives read-only indexed access to a list owned by someone else. Derived classes may swap
    /// the list through Items.
    /// </summary>
    public class ReadOnlyListIndexer<T>
    {
        public ReadOnlyListIndexer(IList<T> items)
        {
            this.Items = items;
        }

        /// <summary>Gets the item at the zero-based index.</summary>
        public T this[int index]
        {
            get { return this.Items[index]; }
        }

        /// <summary>Gets or sets the list that is indexed.</summary>
        protected IList<T> Items { get; set; }
    }
}
