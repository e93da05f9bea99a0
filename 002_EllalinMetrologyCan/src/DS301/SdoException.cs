/*
 * Exception that carries the SdoResult of a failed SDO operation together with a message and an
 * optional inner exception. The result is set only by the constructors and is read through the
 * SdoResult property. For serialization, GetObjectData writes the result's size and abort code
 * under two named keys. The protected constructor reads them back under the same keys and rebuilds
 * the struct, so the two sides must keep those keys in step.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ellalin.Metrology.Can.DS301
{
	/// <summary>
	/// Exception throw by a faulty SdoResult to Exception conversion
	/// </summary>
	[Serializable]
	public class SdoException : Exception, ISerializable
	{
		/// <summary>
		/// Stays default-initialized when a constructor that takes no SdoResult is used.
		/// </summary>
		private SdoResult result;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ellalin.Metrology.Can.DS301.SdoException"/>
		/// exception.
		/// </summary>
		public SdoException()
			: base()
		{}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ellalin.Metrology.Can.DS301.SdoException"/>
		/// exception with a message describing the exception.
		/// </summary>
		public SdoException(String message)
			: base(message)
		{}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ellalin.Metrology.Can.DS301.SdoException"/>
		/// exception with a message describing the exception and an exception
		/// cause. 
        /// </summary> 
		public SdoException(String message, Exception innerException)
			: base(message, innerException)
		{}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ellalin.Metrology.Can.DS301.SdoException"/>
		/// exception with a message describing the exception and an
		/// <see cref="Ellalin.Metrology.Can.DS301.SdoResult"/> from the faulty
		/// SDO operation.
		/// </summary>
		public SdoException(String message, SdoResult result)
			: this(message)
		{
			// The message goes up through this(message), so only the result is stored here.
			this.result = result;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ellalin.Metrology.Can.DS301.SdoException"/>
		/// exception with a message describing the exception, an
		/// <see cref="Ellalin.Metrology.Can.DS301.SdoResult"/> from the faulty SDO operation
		/// and an inner exception.
		/// </summary>
		public SdoException(String message, SdoResult result, Exception innerException)
			: this(message, innerException)
		{
			this.result = result;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ellalin.Metrology.Can.DS301.SdoException"/>
		/// exception with serializing information.
		/// </summary>
		protected SdoException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The abort code is read back as an Int32 and cast to SdoAbortCode. Both keys must
			// match the ones written in GetObjectData.
			result = new SdoResult(info.GetInt32("SdoResult.Size"), (SdoAbortCode)info.GetInt32("SdoResult.AbortCode"));
		}
		
		/// <summary>
		/// Gets <see cref="Ellalin.Metrology.Can.DS301.SdoResult"/> of the faulty SDO operation.
		/// </summary>
		public SdoResult SdoResult
		{
			get { return result; }
		}

		/// <summary>
		/// Sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with
		/// information about the exception.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("SdoResult.Size", result.Size);
			// Written under the key that the serialization constructor reads with GetInt32.
			info.AddValue("SdoResult.AbortCode", result.AbortCode);
			// The base call adds the standard Exception data, such as the message and inner
			// exception, to the same info.
			base.GetObjectData(info, context);
		}
	}
}
