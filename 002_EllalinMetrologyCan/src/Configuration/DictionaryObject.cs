using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration {
	/// <summary>
	/// Defines the basics for a entries in the device identification area.
	/// </summary>
	[Serializable()]
	public abstract class DictionaryObject {
		#region Private Data Members
		private string parameterName;
		private string denotation;
		private UInt16 index;
		private DictionaryObjectCategory category;
		private DictionaryObjectType objectType;
		private ObjectFlags objFlags;
		#endregion
		#region Public Methods
		/// <summary>
		/// Initializes a new instance of the DictionaryObject class.
		/// </summary>
		protected DictionaryObject() {
			parameterName = string.Empty;
			denotation = string.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the DictionaryObject class.
		/// </summary>
		/// <param name="parameterName">The parameter name to use
		/// for display purposes.</param>
		protected DictionaryObject(string parameterName) : this() {
			this.parameterName = string.Intern(parameterName);
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets or sets the parameter name..
		/// </summary>
		public string ParameterName {
			get { return parameterName; }
			set { parameterName = string.Intern(value); }
		}

		/// <summary>
		/// Gets or sets the dictionary object denotation.
		/// </summary>
		public string Denotation {
			get { return denotation; }
			set { denotation = string.Intern(value); }
		}

		/// <summary>
		/// Gets the dictionary object display name.
		/// </summary>
		/// <remarks>This will auto-select between Denotation or ParameterName
		/// depending on which one would be most suitable for display.</remarks>
		public string Name {
			get { 
				if (Denotation != null && Denotation.Length > 0)
					return Denotation;
				return ParameterName;
			}
		}

		/// <summary>
		/// Gets or sets the dictionary index.
		/// </summary>
		[CLSCompliant(false)]
		public UInt16 Index {
			get {
				return index;
			}
			set {
				if ((value < 0x1000)) {
					throw new ArgumentOutOfRangeException("value", value, "Dictionary index invalid.");
				}
				index = value;
			}
		}

		/// <summary>
		/// Gets or sets the object category.
		/// </summary>
		public DictionaryObjectCategory Category {
			get { return category; }
			set { category = value; }
		}

		/// <summary>
		/// Gets or sets the object type.
		/// </summary>
		public DictionaryObjectType ObjectType {
			get { return objectType; }
			set { objectType = value; }
		}

		/// <summary>
		/// Gets or sets the object flags.
		/// </summary>
		public ObjectFlags ObjFlags {
			get { return objFlags; }
			set { objFlags = value; }
		}

		#endregion
	}
}
