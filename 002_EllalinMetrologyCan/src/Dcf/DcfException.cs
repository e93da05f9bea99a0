using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ellalin.Metrology.Can.Dcf{

	/// <summary>
	/// The exception thrown when errors in the EDS or DCF Files are encountered during load validation.
	/// </summary>
    [Serializable()]
	public class DcfException : Exception, ISerializable {
		
		#region Private Data Memebers

		private string section;
		private DcfValidationError error;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the DcfException class.
		/// </summary>
		public DcfException() {
			this.error = DcfValidationError.Generic;
		}

		/// <summary>
		/// Initializes a new instance of the DcfException class with a specified error message.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		public DcfException( string message)
			: base( message) {
			this.error = DcfValidationError.Generic;
		}

		/// <summary>
		/// Initializes a new instance of the DcfException class with a specified error message and error code
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="error">The DCF Validation Error</param>
		public DcfException(string message, DcfValidationError error)
			: base(message) {
			this.error = error;
		}

		/// <summary>
		/// Initializes a new instance of the DcfException class with a specified error message and a reference to the inner exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="exception">Exception that is the cause of this exception.</param>
		public DcfException(string message, Exception exception)
			: base( message, exception) {
			this.error = DcfValidationError.Generic;
		}

		/// <summary>
		/// Initializes a new instance of the DcfException class with a specified error message and a reference to the inner exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="error">The DCF Validation Error</param>
		/// <param name="exception">Exception that is the cause of this exception.</param>
		public DcfException(string message, DcfValidationError error, Exception exception) : base(message, exception) {
			this.error = error;
		}

		/// <summary>
		/// Initializes a new instance of the DcfException class with a specified error message and the section being examined when the exception occurred.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="section">Section being examined when the exception occurred.</param>
		public DcfException( string message, string section) : this(message) {
			this.section = section;
		}

		/// <summary>
		/// Initializes a new instance of the DcfException class with a specified error message, DCF Validation Error, and a the section being examined when the exception occurred.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="section">Section being examined when the exception occurred.</param>
		/// <param name="error">The DCF Validation Error.</param>
		public DcfException(string message, string section, DcfValidationError error)
			: base(message) {
			this.section = section;
			this.error = error;
		}

		/// <summary>
		/// Initializes a new instance of the DcfException class with a specified error message,
		/// section being examined when the exception occurred, and an inner exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="section">The section processed when the exception occurred.</param>
		/// <param name="exception">Exception that is the cause of this exception.</param>
		public DcfException( string message, string section, Exception exception) : this(message, exception) {
			this.section = section;
		}

		/// <summary>
		/// Initializes a new instance of the DcfException class with a specified error message,
		/// section being examined when the exception occurred, and an inner exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="section">The section processed when the exception occurred.</param>
		/// <param name="error">The DCF Validation Error.</param>
		/// <param name="exception">Exception that is the cause of this exception.</param>
		public DcfException(string message, string section, DcfValidationError error, Exception exception)
			: base(message, exception) {
			this.section = section;
			this.error = error;
		}

        /// <summary>
        /// Initializes a new instance of the DCF Exception with serialized data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected DcfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.section = info.GetString("Section");
            this.error = (DcfValidationError) Enum.Parse(typeof (DcfValidationError), info.GetString("Error"), true);
        }


		#endregion

		#region Properties
		/// <summary>
		/// Gets the section being processed when the exception occurred.
		/// </summary>
		public string Section  {
			get { return section; }
		}

		/// <summary>
		/// Gets the error code associated with this exception.
		/// </summary>
		public DcfValidationError Error {
			get { return error; }
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Implements ISerializable
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("Section", section);
			info.AddValue("Error", error);
			base.GetObjectData(info, context);
		}

		#endregion

	}
}
