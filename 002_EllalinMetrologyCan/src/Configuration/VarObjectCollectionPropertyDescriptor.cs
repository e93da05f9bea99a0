/*
 * Shows one VarObject as a read-only property entry so that a PropertyGrid can display it. Name
 * and DisplayName both come out as the hex index and subindex, so index 0x2000 with subindex 1
 * gives "[2000sub1]". GetValue returns the wrapped VarObject itself whatever component is passed,
 * and SetValue and ResetValue do nothing.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    using System;
    using System.ComponentModel;


    /// <summary>
    /// Allow the VarObject to be seen as a PropertyDescriptor member of a PropertyDescriptor of a
    /// TypeDescriptor to show the VarObject members in a PropertyGrid.
    /// </summary>
    public class VarObjectCollectionPropertyDescriptor : PropertyDescriptor
    {
        private VarObject var;

        /// <summary>
        /// The base constructor reads var.Index before the field is set, so var must not be null.
        /// </summary>
        public VarObjectCollectionPropertyDescriptor( VarObject var ) : base( "[" + var.Index.ToString( "X" ) + "sub" + var.SubIndex.ToString( "X" ) + "]", null )
        {
            this.var = var;
        }

        public override AttributeCollection Attributes
        {
            get
            {
                // An empty attribute collection means the entry carries no category, editor or
                // browsable attributes.
                return new AttributeCollection( null );
            }
        }

        public override bool CanResetValue( object component )
        {
            return true;
        }

        public override Type ComponentType
        {
            // ComponentType and PropertyType both report the runtime type of the wrapped object,
            // not the type of its owner.
            get { return var.GetType(); }

        }

        public override string DisplayName
        {
            get { return "[" + var.Index.ToString( "X" ) + "sub" + var.SubIndex.ToString( "X" ) + "]"; }
        }

        public override string Description
        {
            // The description adds the variable's Name after the bracketed index text.
            get { return "[" + var.Index.ToString( "X" ) + "sub" + var.SubIndex.ToString( "X" ) + "], " + var.Name; }
        }

        public override object GetValue( object component )
        {
            return var;
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override string Name
        {
            get { return "[" + var.Index.ToString( "X" ) + "sub" + var.SubIndex.ToString( "X" ) + "]"; }
        }

        public override Type PropertyType
        {
            get { return var.GetType(); }
        }

        public override void ResetValue( object component )
        {
        }

        public override bool ShouldSerializeValue( object component )
        {
            return true;
        }

        public override void SetValue( object component, object value )
        {
        }
    }
}
