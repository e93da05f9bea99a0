using System;

namespace Ellalin.Metrology.Can
{
    /// <summary>
    /// Represents an index into the CAN Object Dictionary that has been made available to the application hosting the Axis driver.
    /// </summary>
    /// <exclude />
    public class CanProfileIndex : CanIndex
	{
		#region Fields

		private bool isMandatory = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new <see cref="CanProfileIndex"/> instance.
		/// </summary>
		[CLSCompliant(false)]
		public CanProfileIndex(UInt16 index, byte subIndex, bool isRequired, string name) :
			base(index, subIndex, isRequired, name)
		{
		}

		/// <summary>
		/// Creates a new <see cref="CanProfileIndex"/> instance.
		/// </summary>
		[CLSCompliant(false)]
		public CanProfileIndex(UInt16 index, byte subIndex, bool isRequired, bool isMandatory, string name) :
			base(index, subIndex, isRequired, name)
		{
			this.isMandatory = isMandatory;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns true if the required index is defined as Mandatory in the Object Dictionary, otherwise returns false.
		/// </summary>
		/// <exclude />
		public bool IsMandatory
		{
			get { return this.isMandatory; }
			set { this.isMandatory = value; }
		}

		#endregion
	}
}
