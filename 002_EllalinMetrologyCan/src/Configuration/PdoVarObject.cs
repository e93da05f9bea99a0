namespace Ellalin.Metrology.Can.Configuration
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Map a VarObject within a Pdo.  Other mapping information besides the mapped variable can be
    /// kept here.  For example, there may be a DataProcessor that performs
    /// ouput processing on mapped variable data.
    /// </summary>
    [TypeConverter( typeof( Configuration.PdoVarObjectTypeConverter ) )]
    public class PdoVarObject
    {

        #region Fields

        // variable object mapped to this PDO item
        private VarObject mappedVarObject;

        // the start bit of mapping in PDO
        private int mappingStartBit;

        // the mapping data bit size
        private int mappingBitSize;

        // Pdo mapping record index (1A00h-1FFFh)
        private UInt16 mappingRecordIndex;

        // Pdo mapping record subindex
        private Byte mappingRecordSubIndex;

        #endregion

        #region Constructors
        public PdoVarObject()
        {
        }

        public PdoVarObject( VarObject mappedVarObj )
            : this()
        {
            SetVarObject( mappedVarObj );
        }

        #endregion

        #region Properties

        #region Methods

        /// <summary>
        /// Set the VarObject attributes in this object.
        /// </summary>
        private void SetVarObject( VarObject v )
        {
            if ( v == null )
            {
                throw new ArgumentNullException( "varObject", "[PdoMappedVarObject.SetVarObject]varObject" );
            }

            mappedVarObject = v;

            mappingBitSize = v.SizeInBits;
        }

        #endregion

        /// <summary>
        /// Gets the size in bytes of the data.
        /// </summary>
        /// <value>The size in bytes of the data.</value>
        public int SizeInBytes
        {
            get { return mappingBitSize / 8; }
        }

        /// <summary>
        /// Gets the size in bits.
        /// </summary>
        /// <value>The size in bits.</value>
        public int SizeInBits
        {
            get { return mappingBitSize; }
            set
            {
                if ( value < 0 || value > 64 )
                {
                    throw new ArgumentOutOfRangeException( "value", value, "value range is [0, 64]" );
                }

                mappingBitSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the byte position of this value within the PDO array.
        /// </summary>
        /// <value>The index.</value>
        public int BytePosition
        {
            get { return mappingStartBit / 8; }
            set
            {
                if ( value < 0 || value > 7 )
                {
                    throw new ArgumentOutOfRangeException( "value", value, "value range is [0, 7]" );
                }

                mappingStartBit = value * 8;
            }
        }

        public int BitPosition
        {
            get { return mappingStartBit; }
            set
            {
                if ( value < 0 || value > 63 )
                {
                    throw new ArgumentOutOfRangeException( "value", value, "value range is [0, 63]" );
                }

                mappingStartBit = value;
            }
        }

        /// <summary>
        /// Gets or sets the mapped object.
        /// </summary>
        /// <value>The mapped object.</value>
        public VarObject MappedObject
        {
            get { return mappedVarObject; }
            set
            {
                SetVarObject( value );
            }
        }

        /// <summary>
        /// Gets or sets the Pdo mapping record index.
        /// </summary>
        /// <value>The index.</value>
        [CLSCompliant( false )]
        public UInt16 MappingRecordIndex
        {
            set
            {
                if ( ObjectDictionary.IsPdoMapRecordIndex( value ) == false )
                {
                    throw new ArgumentOutOfRangeException( "value", value, "[PdoVarObject.set_MappingRecordIndex] index invalid." );
                }

                mappingRecordIndex = value;
            }
            get { return mappingRecordIndex; }
        }

        /// <summary>
        /// Gets or sets the Pdo mapping record subindex.
        /// </summary>
        /// <value>The sub index.</value>
        public Byte MappingRecordSubIndex
        {
            set
            {
                if ( value == 0 )
                {
                    throw new ArgumentOutOfRangeException( "value", value, "[PdoVarObject.set_MappingRecordSubIndex] index cannot be zero." );
                }

                mappingRecordSubIndex = value;
            }
            get { return mappingRecordSubIndex; }
        }
        #endregion
    }
}
