using System;
using System.Collections.Generic;
using System.ComponentModel;//For PropertyGrid and cpnverter stuff
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Configuration {
    /// <summary>
    /// PropertyDescriptor class used to display <see cref="DictionaryObject" />
    /// in a property grid
    /// </summary>
    public class ReadOnlyDictionaryObjectCollectionPropertyDescriptor : PropertyDescriptor {


        private DictionaryObject dictionaryObject;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dictionaryObject"><see cref="DictionaryObject" />
        /// for which you want to create a <see cref="PropertyDescriptor" />.
        /// </param>
        public ReadOnlyDictionaryObjectCollectionPropertyDescriptor(DictionaryObject dictionaryObject)
          : base("[" + dictionaryObject.Index.ToString("X") + "]", null) {
            this.dictionaryObject = dictionaryObject;
        }

        /// <summary>
        /// Gets the collection of attributes for the <see cref="DictionaryObject" />
        /// object for which values are displayed.
        /// </summary>
        /// <value>
        /// AttributeCollection comprised of all the attributes for the
        /// <see cref="DictionaryObject"/> object.
        /// </value>
        public override AttributeCollection Attributes {
            get {
                return new AttributeCollection(null);
            }
        }

        /// <summary>
        /// Determines whether <see cref="ResetValue" /> should be called when
        /// the value is changed in a user interface control.
        /// </summary>
        /// <param name="component">The <see cref="DictionaryObject" />
        /// object for which you can get the value.</param>
        /// <returns>
        /// true, because the value is always set back to what it was. If
        /// <see cref="ResetValue" /> is not implemented this should return false.
        /// </returns>
        public override bool CanResetValue(object component) {
            return true;
        }

        /// <summary>
        /// Gets the type of the component this <see cref="DictionaryObject" />
        /// is bound to.
        /// </summary>
        /// <value>
        /// Type of the component this <see cref="DictionaryObject" />
        /// is bound to.
        /// </value>
        public override Type ComponentType {
            get {
                return dictionaryObject.GetType();
            }
        }

        /// <summary>
        /// Gets the component this <see cref="DictionaryObject" />
        /// describes.
        /// </summary>
        public override string DisplayName {
            get {
                return "[" + dictionaryObject.Index.ToString("X") + "]";
            }
        }

        /// <summary>
        /// Gets the description of the member.
        /// </summary>
        /// <value>
        /// A string containing that data of the <see cref="DictionaryObject" />
        /// member, specified as a dictionary index, with the description of
        /// what that field is.
        /// </value>
        public override string Description {
            get {
                return "[" + dictionaryObject.Index.ToString("X") +
                  "], " + dictionaryObject.Name;
            }
        }

        /// <summary>
        /// Gets the current value for a specified object.
        /// </summary>
        /// <param name="component">
        ///  The <see cref="DictionaryObject" /> object for which you can
        ///  get the value.
        /// </param>
        /// <returns>
        /// An object of the same type as the PropertyType that contains the
        /// current values for the component.
        /// </returns>
        public override object GetValue(object component) {
            return dictionaryObject;
        }

        /// <summary>
        /// Gets whether this property is read-only.
        /// </summary>
        /// <value>
        /// true, because the member property can only be read.
        /// </value>
        public override bool IsReadOnly {
            get { return true; }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>[X], whereby X is replaced with
        ///  the dictionary index of the <see cref="DictionaryObject"/>
        /// that is represented.
        /// </value>
        public override string Name {
            get { return "[" + dictionaryObject.Index.ToString("X") + "]"; }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>
        /// <see cref="DictionaryObject"/> of the property.
        /// </value>
        public override Type PropertyType {
            get {
                return dictionaryObject.GetType();
            }
        }

        /// <summary>
        /// Resets the value for this property of the component to the default value.
        /// </summary>
        /// <param name="component">This parameter is currently not used.</param>
        public override void ResetValue(object component) {
        }

        /// <summary>
        /// Determines a value indicating whether the value of this property
        /// needs to be persisted.
        /// </summary>
        /// <param name="component">
        /// This parameter is currently not used.
        /// </param>
        /// <returns>
        /// true because even if the object cannot be altered ann be examined,
        /// if it is in a file, then you may want to save it.
        /// </returns>
        public override bool ShouldSerializeValue(object component) {
            // This value will always need to be serialized since it has custom
            // serialization.
            return true;
        }

        /// <summary>
        /// Sets the value of the property.
        /// </summary>
        /// <param name="component">
        /// This parameter is currently not used since this class is read only.
        /// </param>
        /// <param name="value">
        /// This parameter is currently not used since this class is read only.
        /// </param>
        /// <remarks>
        /// Since this class is read only, this method is not implemented.
        /// </remarks>
        public override void SetValue(object component, object value) {
            //not implemented - data are read only
        }
    }
}
