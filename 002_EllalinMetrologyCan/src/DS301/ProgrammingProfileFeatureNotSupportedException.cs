/*
 * Signals an unsupported profile feature, offering the usual exception constructors so a caller
 * can add a message or wrap the underlying failure.
 */
using System;
using System.Runtime.Serialization;
namespace Ellalin.Metrology.Can.DS301
{
	[Serializable]
	public class ProgrammingProfileFeatureNotSupportedException : Exception
	{
		public ProgrammingProfileFeatureNotSupportedException()
		{
		}
		public ProgrammingProfileFeatureNotSupportedException(string message) : base(message)
		{
		}
		public ProgrammingProfileFeatureNotSupportedException(string message, Exception innerException) : base(message, innerException)
		{
		}
		/// <summary>
		/// Rebuilds the exception from serialized data; together with the Serializable attribute,
		/// it lets the exception be restored after serialization.
		/// </summary>
		protected ProgrammingProfileFeatureNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
