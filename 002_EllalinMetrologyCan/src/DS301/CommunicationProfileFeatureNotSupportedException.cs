using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Can.DS301
{
	/// <summary>
	/// This class indicates that an unsupported feature has been detected by the
	/// communication profile manager. The NMT master will interpret this as a PollFailure
	/// on this node.
	/// </summary>
	/// <remarks>
	/// 	<para><b>Change History</b></para>
	/// 	<list type="table">
	/// 		<listheader>
	/// 			<term>Date</term>
	/// 			<description>Description</description>
	/// 		</listheader>
	/// 		<item>
	/// 			<term>6/10/2008</term>
	/// 			<description>Initial revision.</description>
	/// 		</item>
	/// 	</list>
	/// </remarks>
	[global::System.Serializable]
	public class CommunicationProfileFeatureNotSupportedException : Exception
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public CommunicationProfileFeatureNotSupportedException () : base () { }

		/// <summary>
		/// Constructs a new instance with the specified message.
		/// </summary>
		/// <param name="message">An informative message regarding the unusual condition.</param>
		public CommunicationProfileFeatureNotSupportedException(string message) : base(message) { }

		/// <summary>
		/// Constructs a new instance with the specified message and inner exception which
		/// may be used to generate this exception.
		/// </summary>
		/// <param name="message">An informative message regarding the unusual condition.</param>
		/// <param name="inner">An exception that was thrown while trying to process the object dictionary
		/// value which generated this exception.</param>
		public CommunicationProfileFeatureNotSupportedException(string message, Exception inner) : base(message, inner) { }

		/// <summary>
		/// Constructs a new instance from a serialized stream.
		/// </summary>
		/// <param name="info">Serialization information that is used to initialize the state of this instance.</param>
		/// <param name="context">Context for serialization.</param>
		protected CommunicationProfileFeatureNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
