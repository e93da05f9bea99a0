using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration {
    /// <summary>
    /// PropertyDescriptor class used to display <see cref="ArrayObject" />
    /// in a property grid
    /// </summary>
    public class ReadOnlyArrayObjectCollectionPropertyDescriptor : PropertyDescriptor {

        private ArrayObject array;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="array"><see cref="ArrayObject" />
        /// for which you want to create a <see cref="PropertyDescriptor" />.
        /// </param>
        public ReadOnlyArrayObjectCollectionPropertyDescriptor(ArrayObject array)
          : base("[" + array.Index.ToString("X") + "]", null) {
            this.array = array;
        }

        /// <summary>
        /// Gets the collection of attributes for the <see cref="ArrayObject" />
        /// object for which values are displayed.
        /// </summary>
        /// <value>
        /// AttributeCollection comprised of all the attributes for the
        /// <see cref="ArrayObject"/> object.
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
        /// <param name="component">The <see cref="ArrayObject" />
        /// object for which you can get the value.</param>
        /// <returns>
        /// true, because the value is always set back to what it was. If
        /// <see cref="ResetValue" /> is not implemented this should return false.
        /// </returns>
        public override bool CanResetValue(object component) {
            return true;
        }
        /// <summary>
        /// Gets the type of the component this <see cref="ArrayObject" />
        /// is bound to.
        /// </summary>
        /// <value>
        /// Type of the component this <see cref="ArrayObject" />
        /// is bound to.
        /// </value>
        public override Type ComponentType {
            get {
                return array.GetType();
            }
        }

        /// <summary>
        /// Gets the component this <see cref="ArrayObject" />
        /// describes.
        /// </summary>
        public override string DisplayName {
            get {
                return "[" + array.Index.ToString("X") + "]";
            }
        }

        /// <summary>
        /// Gets the description of the member.
        /// </summary>
        /// <value>
        /// A string containing that data of the <see cref="ArrayObject" />
        /// member, specified as a dictionary index, with the description of
        /// what that field is.
        /// </value>
        public override string Description {
            get {
                return "[" + array.Index.ToString("X") +
                  "], " + array.Name;
            }
        }

        /// <summary>
        /// Gets the current value for a specified object.
        /// </summary>
        /// <param name="component">
        ///  The <see cref="ArrayObject" /> object for which you can
        ///  get the value.
        /// </param>
        /// <returns>
        /// An object of the same type as the PropertyType that contains the
        /// current values for the component.
        /// </returns>
        public override object GetValue(object component) {
            return array;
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
        ///  the dictionary index of the <see cref="ArrayObject"/>
        /// that is represented.
        /// </value>
        public override string Name {
            get { return "[" + array.Index.ToString("X") + "]"; }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>
        /// <see cref="ArrayObject"/> of the property.
        /// </value>
        public override Type PropertyType {
            get {
                return array.GetType();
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
