/*
 * Defines a record-style configuration object whose entries are VarObject values under one
 * dictionary index, addressed by sub-index, and a converter that shows a
 * ReadOnlyArrayObjectCollection as a one-line summary. In this class, entries are added through
 * Add, which both callers and the indexer setter use. Add requires the entry's Index to equal the
 * record's own Index and raises LargestSubIndex as needed before passing the entry to the base
 * class's InsertEntry.
 */
#region Using directives

using System;
using System.ComponentModel;

using Ellalin.Metrology.Common.Collections;

#endregion

namespace Ellalin.Metrology.Can.Configuration
{
    [TypeConverter(typeof(RecordObjectTypeConverter))]
    public class RecordObject : ArrayObject
    {
        public RecordObject() : base()
        {

        }

        public RecordObject(string parameterName, byte subNumber) : base(parameterName, subNumber)
        {
        }

        /// <summary>
        /// An entry whose dictionary Index differs from this record's is rejected, so all entries
        /// share one index. LargestSubIndex only grows: adding sub-indexes 3 and then 1 leaves it
        /// at 3.
        /// </summary>
        public void Add(VarObject v)
        {
            if (v.Index != this.Index)
            {
                throw new InvalidOperationException("[ArrayObject.Add] VarObject index does not match this ArrayObject's index.");
            }
            if (v.SubIndex > LargestSubIndex)
            {
                LargestSubIndex = v.SubIndex;
            }
            InsertEntry(v);
        }

        public VarObject this[int subIndex]
        {
            get
            {
                return GetRecord(subIndex);
            }
            set
            {
                // The accepted range 0 to 255 is that of a byte sub-index, and it is checked
                // before the object's own SubIndex is compared.
                if (subIndex < 0 || subIndex > byte.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("subIndex", subIndex, "[RecordObject.set_Item] specified sub-index is invalid.");
                }
                // The indexer position and the object's SubIndex must agree, so this[4] = v needs
                // v.SubIndex == 4. The value is then stored through Add, so the index check and
                // the LargestSubIndex update still apply.
                if (value.SubIndex != subIndex)
                {
                    throw new InvalidOperationException("[RecordObject.set_Item] var object sub index does not match specified subIndex.");
                }
                this.Add(value);
            }
        }
    }

    /// <summary>
    /// Provides type conversions for ReadOnlyArrayObjectCollection objects.
    /// </summary>
    public class ReadOnlyArrayObjectCollectionTypeConverter : ExpandableObjectConverter
    {
        #region ExpandableObjectConverter Overrides

        /// <summary>
        /// Only conversion to string is customised. A null collection gives an empty string, and
        /// three entries give "Array Objects, count - 3". Other targets go to
        /// ExpandableObjectConverter, and a null destinationType is rejected first.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(System.String))
            {
                ReadOnlyArrayObjectCollection objectCollection = (ReadOnlyArrayObjectCollection)value;
                
                // For null collections, return empty string
                if (objectCollection == null)
                {
                    return String.Empty;
                }
                return "Array Objects, count - " + objectCollection.Count;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }
}
