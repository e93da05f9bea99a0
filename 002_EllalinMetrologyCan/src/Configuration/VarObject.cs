using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration {
	/// <summary>
	/// Defines the basic format for the dictionary entries at sub-index 0.
	/// </summary>
	[Serializable()]
	[TypeConverter( typeof( VarObjectTypeConverter) )]
	public class VarObject : DictionaryObject {
		#region Private Data Memebers
		private byte subIndex;
		private UInt16 dataType;
		private DictionaryEntryAccessType accessType;
		private string defaultValue;
		private string loLimit;
		private string hiLimit;
		private string parameterValue;
		private bool pdoMapping;
		#endregion
		#region Public Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the VarObject class.
		/// </summary>
		public VarObject() : this(string.Empty){}

		/// <summary>
		/// Initializes a new instance of the VarObject class.
		/// </summary>
		/// <param name="parameterName">The parameter name to use
		/// for display purposes.</param>
		public VarObject( string parameterName) : base( parameterName) {
			defaultValue  = string.Empty;
			parameterValue = string.Empty;
			loLimit  = string.Empty;
			hiLimit = string.Empty;
			accessType = DictionaryEntryAccessType.Undefined;
		}
		#endregion

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the sub-index.
		/// </summary>
		public byte SubIndex {
			get { return subIndex; }
			set { subIndex = value; }
		}

		/// <summary>
		/// Gets or sets the dictionary entry access type.
		/// </summary>
		public DictionaryEntryAccessType AccessType {
			get { return accessType; }
			set { accessType = value; }
		}

		/// <summary>
		/// Accessor to determine if the parameter is allowed to be written.
		/// </summary>
		public bool IsWriteAllowed {
			get {
				if ( AccessType == DictionaryEntryAccessType.ReadWrite ||
					 AccessType == DictionaryEntryAccessType.ReadWriteOnProcessInput ||
					 AccessType == DictionaryEntryAccessType.ReadWriteOnProcessOutput ||
					 AccessType == DictionaryEntryAccessType.WriteOnly )
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Accessor to determine if the parameter is allowed to be read.
		/// </summary>
		public bool IsReadAllowed {
			get {
				if ( AccessType == DictionaryEntryAccessType.Constant ||
					 AccessType == DictionaryEntryAccessType.ReadOnly ||
					 AccessType == DictionaryEntryAccessType.ReadWrite ||
					 AccessType == DictionaryEntryAccessType.ReadWriteOnProcessInput ||
					 AccessType == DictionaryEntryAccessType.ReadWriteOnProcessOutput )
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Gets or sets the data type.
		/// </summary>
		[CLSCompliant(false)]
		public UInt16 DataType {
			get { return dataType; }
			set { dataType = value; }
		}

		/// <summary>
		/// Gets or sets the default value.
		/// </summary>
		public string DefaultValue {
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		/// <summary>
		/// Gets or sets the parameter value.
		/// </summary>
		public string ParameterValue {
			get { return parameterValue; }
			set { parameterValue = value; }
		}

		/// <summary>
		/// Gets or sets the low limit.
		/// </summary>
		public string LowLimit {
			get { return loLimit; }
			set { loLimit = value; }
		}

		/// <summary>
		/// Gets or sets the high limit.
		/// </summary>
		public string HighLimit {
			get { return hiLimit; }
			set { hiLimit = value; }
		}

		/// <summary>
		/// Gets or sets the PDO mapping capability.
		/// </summary>
		public bool PdoMapping {
			get { return pdoMapping; }
			set { pdoMapping = value; }
		}

		/// <summary>
		/// Gets the size in bytes the parameter uses.
		/// </summary>
		public int SizeInBytes {
			get { return (SizeInBits / 8); }
		}

		/// <summary>
		/// Gets the size in bits the parameter uses.
		/// </summary>
		public int SizeInBits {
			get { return DictionaryEntryConverter.SizeInBits(this.DataType); }
		}
		#endregion
	}
}
