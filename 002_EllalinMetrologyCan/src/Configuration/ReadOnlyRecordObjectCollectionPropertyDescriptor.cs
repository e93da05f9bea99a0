/*
 * Describes one RecordObject as a read-only property for TypeDescriptor-based consumers, naming it
 * by its index in hexadecimal within brackets and handing back the record itself as the value.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    using System.ComponentModel;

    /// <summary>
    /// PropertyDescriptor for a record object.
    /// </summary>
    public class ReadOnlyRecordObjectCollectionPropertyDescriptor : PropertyDescriptor
    {
        private RecordObject record;

        /// <summary>
        /// Name, DisplayName and Description are all built from the record's Index formatted with
        /// "X"; for example an index of 26 gives the name "[1A]" and a description of "[1A], "
        /// followed by the record's name.
        /// </summary>
        public ReadOnlyRecordObjectCollectionPropertyDescriptor(RecordObject record)
            : base("[" + record.Index.ToString("X") + "]", null)
        {
            this.record = record;
        }

        #region PropertyDescriptor
        public override AttributeCollection Attributes
        {
            get { return new AttributeCollection(null); }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override System.Type ComponentType
        {
            get { return this.record.GetType(); }
        }

        public override string DisplayName
        {
            get { return "[" + record.Index.ToString("X") + "]"; }
        }

        public override string Description
        {
            get { return "[" + record.Index.ToString("X") + "], " + record.Name; }
        }

        /// <summary>
        /// The component argument is ignored, so the same record is returned whichever object the
        /// caller passes.
        /// </summary>
        public override object GetValue(object component)
        {
            return this.record;
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override string Name
        {
            get { return "[" + record.Index.ToString("X") + "]"; }
        }

        public override System.Type PropertyType
        {
            get { return this.record.GetType(); }
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        /// <summary>
        /// Writes are discarded; with IsReadOnly returning true as well, the record cannot be
        /// replaced through this descriptor.
        /// </summary>
        public override void SetValue(object component, object value)
        {
        }
        #endregion //PropertyDescriptor
    }
}
