using System;
using System.ComponentModel;
using System.Linq;


namespace Ellalin.Metrology.Can.Configuration {
	/// <summary>Defines a node dictionary array object.</summary>
	[TypeConverter(typeof(ArrayObjectTypeConverter))]
	[Serializable()]
	public class ArrayObject : DictionaryObject {
		private byte capacity;
		private readonly VarObjectCollection varObjects;
		private byte largestSubIndex;

		/// <summary>
		/// Constructs a new <see cref="ArrayObject"/>.
		/// </summary>
		public ArrayObject() {
			varObjects = new VarObjectCollection();
			capacity = 255;
		}

		/// <summary>
		/// Constructs a new <see cref="ArrayObject"/> with the specified name.
		/// </summary>
		/// <param name="parameterName">
		/// The name of the <see cref="ArrayObject"/>.
		/// </param>
		public ArrayObject(string parameterName) {
			varObjects = new VarObjectCollection();
			capacity = 255;
			ParameterName = parameterName;
		}

		/// <summary>
		/// Constructs a new <see cref="ArrayObject"/> with the specified
		/// name and elements.
		/// </summary>
		/// <param name="parameterName">
		/// The name of the <see cref="ArrayObject"/>.
		/// </param>
		/// <param name="elements">
		/// The elements of the <see cref="ArrayObject"/>.
		/// </param>
		public ArrayObject(string parameterName, VarObjectCollection elements) {
			varObjects = elements;
			ParameterName = parameterName;
		}

		/// <summary>
		/// Constructs a new <see cref="ArrayObject"/> with the specified
		/// name and capacity.
		/// </summary>
		/// <param name="parameterName">
		/// The name of the <see cref="ArrayObject"/>.
		/// </param>
		/// <param name="capacity">
		/// The capacity of the <see cref="ArrayObject"/>.
		/// </param>
		public ArrayObject(string parameterName, byte capacity) : this() {
			this.capacity = capacity;
			ParameterName = parameterName;
		}

		/// <summary>
		/// Gets and sets the capacity of the array.
		/// </summary>
		public int Capacity {
			get { return capacity; }
			set {
				if (value < 0 || value > 255) {
					throw new ArgumentOutOfRangeException("value", value, "specified capacity is invalid for a dictionary array.");
				}

				capacity = Convert.ToByte(value);
			}
		}


		/// <summary>
		/// Gets the number of elements currently in the array.
		/// </summary>
		public int SubNumber {
			get { return varObjects.Count; }
		}

		/// <summary>
		/// Gets the largest sub-index in the array.
		/// </summary>
		public byte LargestSubIndex {
			get { return largestSubIndex; }
			protected set { largestSubIndex = value; }
		}

		/// <summary>
		/// Gets the elements within the array.
		/// </summary>
		public VarObjectCollection SubElements {
			get { return varObjects; }
		}


		/// <summary>
		/// Adds the specified entry to the end of the array.
		/// </summary>
		/// <param name="varObject">
		/// 	The entry to add.
		/// </param>
		public void Add(VarObject varObject) {
			if (varObject == null) {
				throw new ArgumentNullException("varObject", "var object is null reference.");
			}

			// make sure the var object's index matches the array index
			if (varObject.Index != this.Index) {
				throw new InvalidOperationException(
					"VarObject index does not match ArrayObject's index."
				);
			}

			// now check that the entry types match, if the array is empty just insert it
			if (varObjects.Count > 0) {
				foreach (VarObject vo in varObjects) {
					if (varObject.SubIndex != 0 && vo.SubIndex != 0 && vo.DataType != varObject.DataType) {
						// data types don't mesh, throw an exception 
						string msg = string.Format(
							"[ArrayObject.Add] adding VarObject [{0}sub{1}] " +
							"with DataType differing from current sub elements.",
							varObject.Index.ToString("X"),
							varObject.SubIndex.ToString("X")
						);
						throw new ArgumentException(msg, "varObject");
					}
				}
			}

			InsertEntry(varObject);
		}

		/// <summary>
		/// Gets the sub-index for the specified parameter name.
		/// </summary>
		/// <param name="parameterName">
		/// 	The name of the parameter to look for.
		/// </param>
		/// <returns>
		/// 	The parameter's associated VarObject, or
		/// 	A null reference (Nothing in Visual Basic)
		/// 	if no matching parameter is found.
		/// </returns>
		public VarObject GetRecord(string parameterName) {
			return varObjects[parameterName];
		}

		/// <summary>
		/// Gets the <see cref="VarObject"/> which matches the given sub-index.
		/// </summary>
		/// <param name="subIndex">
		/// The sub-index of the entry to return.
		/// </param>
		/// <returns>
		/// The <see cref="VarObject"/> with the given sub-index or
		/// null if there is not matching <see cref="VarObject"/>.
		/// </returns>
		public VarObject GetRecord(byte subIndex) {
			return varObjects.GetVarObjectByDictionaryIndex(Index, subIndex);
		}

		/// <summary>
		/// Gets the <see cref="VarObject"/> which matches the given sub-index.
		/// </summary>
		/// <param name="subIndex">
		/// The sub-index of the entry to return.
		/// </param>
		/// <returns>
		/// The <see cref="VarObject"/> with the given sub-index or
		/// null if there is not matching <see cref="VarObject"/>.
		/// </returns>
		public VarObject GetRecord(int subIndex) {
			if (subIndex < 0 || subIndex > 255) {
				throw new ArgumentOutOfRangeException("subIndex", subIndex, "specified sub-index is invalid.");
			}
			return GetRecord(Convert.ToByte(subIndex));
		}

		/// <summary>
		/// Insterts an entry in the array.
		/// </summary>
		/// <param name="entry">
		/// The entry to be inserted or if the identifier matches
		/// a currently inserted entry it replaces the entry.
		/// </param>
		/// <remarks>
		/// Increments the size of the array by one unless an entry is replaced.
		/// </remarks>
		protected void InsertEntry(VarObject entry) {
			if (entry == null) {
				throw new ArgumentNullException("entry", "VarObject is a null reference.");
			}

			// if it contains the selected sub element replace it
			if (varObjects.Contains(entry.Index, entry.SubIndex)) {
				int idx = varObjects.IndexOf(entry.Index, entry.SubIndex);
				varObjects.RemoveAt(idx);
				varObjects.Insert(idx, entry);
			} else {
				if (varObjects.Count == this.capacity) {
					string message = string.Format(
						"Adding sub element to array [{0}] would exceed the maximum capacity.",
						this.Index.ToString("X")
					);
				   throw new InvalidOperationException(message);
				}

				varObjects.Add(entry);
			}

			// update the largest sub index size if necessary
			if (entry.SubIndex > largestSubIndex) {
				largestSubIndex = entry.SubIndex;
			}
		}

		/// <summary>
		/// Gets and sets a <see cref="VarObject"/> based on its sub-index.
		/// </summary>
		public VarObject this[int subIndex] {
			get {
				return GetRecord(subIndex);
			}
			set {
				if (subIndex < 0 || subIndex > 255) {
					throw new ArgumentOutOfRangeException("subIndex", subIndex, "specified sub-index is invalid.");
				}
				if (value.SubIndex != subIndex) {
					throw new InvalidOperationException(
						"Array object sub element index does not match specified subIndex.");
				}

				Add(value);
			}
		}
	}
}
