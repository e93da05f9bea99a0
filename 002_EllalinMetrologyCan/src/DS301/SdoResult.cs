/*
 * Holds the result of an SDO read or write: a byte count and an abort code, both set once by the
 * constructor and exposed through read-only properties. Equals, == and != and GetHashCode look
 * only at the abort code, so results with different sizes but the same code are equal and hash
 * alike. ToString likewise prints only the abort code.
 */
using System;

namespace Ellalin.Metrology.Can.DS301
{
	///<summary>Value type for returning SDO operation result</summary>
	public struct SdoResult
	{
		/// <summary>
		/// Number of bytes moved by the operation; zero when the struct is default-initialized.
		/// </summary>
		private Int32 size;
		private SdoAbortCode abortCode;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ellalin.Metrology.Can.DS301.SdoResult" />
		/// struct with sdo operation result size in bytes and
		/// SdoAbortCode.
		/// </summary>
		/// <param name="size">Size of sdo operation result in bytes</param>
		/// <param name="abortCode">SdoAbortCode of the sdo operation</param> 
		public SdoResult(Int32 size, SdoAbortCode abortCode)
		{
			this.size = size;
			this.abortCode = abortCode;
		}

		///<summary>Gets content as a printable <see cref="System.String"/> value</summary>
		public override string ToString()
		{
			return this.abortCode.ToString();
		}

		///<summary>Compares to another exising object</summary>
		public override bool Equals(object obj)
		{
			if (!(obj is SdoResult))
			{
				return false;
			}
			// The cast unboxes the value, then the typed overload decides equality by abort code
			// alone.
			return this.Equals((SdoResult)obj);
		}

		///<summary>Compares to another exising <see cref="Ellalin.Metrology.Can.DS301.SdoResult"/> value</summary>
		public bool Equals(SdoResult value)
		{
			// Size is not compared, so a result of 4 bytes and one of 0 bytes with the same abort
			// code are equal.
			if (!this.AbortCode.Equals(value.AbortCode))
			{
				return false;
			}
			return true;
		}

		///<summary>Compares one <see cref="Ellalin.Metrology.Can.DS301.SdoResult"/> to another</summary>
		public static bool operator ==(SdoResult id1, SdoResult id2)
		{
			return id1.Equals(id2);
		}

		///<summary>Compares one <see cref="Ellalin.Metrology.Can.DS301.SdoResult"/> to another</summary>
		public static bool operator !=(SdoResult id1, SdoResult id2)
		{
			return !(id1 == id2);
		}

		///<summary>Gets the has code of for this type</summary>
		public override int GetHashCode()
		{
			// Hashes only the abort code, which matches Equals, so equal results always get the
			// same hash.
			return this.abortCode.GetHashCode();
		}

		///<summary>Gets size of a read or write operation in bytes</summary>
		public Int32 Size { get { return size; } }

		///<summary>Gets the SdoAbortCode</summary>
		public SdoAbortCode AbortCode { get { return abortCode; } }
	}
}
