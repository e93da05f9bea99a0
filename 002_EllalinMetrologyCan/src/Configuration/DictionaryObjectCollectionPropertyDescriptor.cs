/*
 * Exposes one dictionary object as a read-only property descriptor, so that a property grid or
 * another TypeDescriptor consumer lists it under a bracketed hexadecimal label built from its
 * Index. The descriptor ignores the component it is asked about: GetValue returns the wrapped
 * object, and SetValue and ResetValue change nothing.
 */
using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Encapsulates a <see cref="DictionaryObject"/> as a <see cref="PropertyDescriptor"/>.  
    /// </summary>
    public class DictionaryObjectCollectionPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Every member below reads this object; the descriptor stores nothing else.
        /// </summary>
        private readonly DictionaryObject dictionaryObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryObjectCollectionPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="dictionaryObject">Dictionary object.</param>
        public DictionaryObjectCollectionPropertyDescriptor(DictionaryObject dictionaryObject) 
            : base(String.Concat("[", dictionaryObject.Index.ToString("X"), "]"), null)
        {
            if (dictionaryObject == null)
            {
                throw new ArgumentNullException("dictionaryObject", "Dictionary object is a null reference.");
            }
            this.dictionaryObject = dictionaryObject;
        }

        #region PropertyDescriptor Members

        /// <inheritdoc select="summary"/>
        public override bool CanResetValue(object component)
        {
            return true;
        }

        /// <inheritdoc select="summary"/>
        public override object GetValue(object component)
        {
            // Returns the wrapped object whatever component is passed, so a grid shows the whole
            // dictionary object as the property's value.
            return dictionaryObject;
        }

        /// <inheritdoc select="summary"/>
        public override void ResetValue(object component)
        {

        }

        /// <inheritdoc select="summary"/>
        public override bool ShouldSerializeValue(object component)
        {
            // CanResetValue and ShouldSerializeValue report true, but ResetValue and SetValue have
            // empty bodies, so a reset or write request is accepted and leaves the object
            // unchanged.
            return true;
        }

        /// <inheritdoc select="summary"/>
        public override void SetValue(object component, object value)
        {

        }

        #endregion

        #region Properties
        /// <inheritdoc select="summary"/>
        public override System.ComponentModel.AttributeCollection Attributes
        {
            get
            {
                // Builds a new empty attribute collection on every call, so the property carries
                // no attributes at all.
                return new AttributeCollection(null);
            }
        }

        /// <inheritdoc select="summary"/>
        public override Type ComponentType
        {
            get
            {
                // Uses the runtime type, so an object of a class derived from DictionaryObject is
                // reported as that subclass; PropertyType below does the same.
                return dictionaryObject.GetType();
            }
        }

        /// <inheritdoc select="summary"/>
        public override string DisplayName
        {
            get
            {
                // Same text as Name and the base name: Index in uppercase hexadecimal without
                // padding, inside brackets, e.g. 0x1A00 gives "[1A00]" and 0x60 gives "[60]".
                return String.Concat("[", dictionaryObject.Index.ToString("X"), "]");
            }
        }

        /// <inheritdoc select="summary"/>
        public override string Description
        {
            get
            {
                // Appends a comma, a space and the object's Name to the bracketed index, e.g.
                // "[1A00], " followed by the name.
                return String.Concat("[", dictionaryObject.Index.ToString("X"), "]", ", ", dictionaryObject.Name);
            }
        }

        /// <inheritdoc select="summary"/>
        public override bool IsReadOnly
        {
            get
            {
                // Always true, which matches the empty SetValue.
                return true;
            }
        }

        /// <inheritdoc select="summary"/>
        public override string Name
        {
            get 
            {
                return String.Concat("[", dictionaryObject.Index.ToString("X"), "]");
            }
        }

        /// <inheritdoc select="summary"/>
        public override Type PropertyType
        {
            get 
            {
                return dictionaryObject.GetType();
            }
        }
        #endregion


    }
}
