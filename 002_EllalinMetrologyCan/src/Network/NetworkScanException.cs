/*
 * An exception type for network scan failures that can carry the DictionaryObject whose processing
 * failed, alongside the usual message and inner exception. Constructors without a scanObject
 * argument leave it null, so ConfigurationObjet can return null. The object survives
 * serialization: GetObjectData writes it under the key "scanObject" and the protected
 * deserialization constructor reads that same key back, so both names must change together.
 */
using System;
using System.Security;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Represents a network scanning error
    /// </summary>
    /// <remarks>
    /// Enhanced network scan exception class that preserves the schema DOM that
    /// originated the exception.
    /// </remarks>
    [Serializable]
    public class NetworkScanException : Exception, ISerializable {
        /// <summary>
        /// Assigned only by the two constructors that take a DictionaryObject and by the
        /// serialization constructor; the other constructors leave it null.
        /// </summary>
        readonly DictionaryObject scanObject;

        /// <summary>
        /// Initializes a new instance of the NetworkScanException class
        /// </summary>
        public NetworkScanException()
            : base() {
        }
        /// <summary>
        /// Initializes a new instance of the NetworkScanException class
        /// </summary>
        /// <param name="message">Error message</param>
        public NetworkScanException(string message)
            : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the NetworkScanException class
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="scanObject">
        /// Document object model that originated the network scanning error
        /// </param>
        public NetworkScanException(string message, DictionaryObject scanObject)
            : base(message) {
            // Stored as given; a null argument is accepted and simply reported back by
            // ConfigurationObjet.
            this.scanObject = scanObject;
        }

        /// <summary>
        /// Initializes a new instance of the NetworkScanException class
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="innerException">Inner exception</param>
        public NetworkScanException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Initializes a new instance of the NetworkScanException class
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="scanObject">
        /// Document object model that originated the network scanning error
        /// </param>
        /// <param name="innerException">Inner exception</param>
        public NetworkScanException(string message, DictionaryObject scanObject, Exception innerException)
            : base(message, innerException) {
            this.scanObject = scanObject;
        }

        /// <summary>
        /// Initializes a new instance of the NetworkScanException class with serialized data
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized data.</param>
        /// <param name="context">The source of the serialized data.</param>
        protected NetworkScanException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            // Key and type must match what GetObjectData writes; if the key is absent, GetValue
            // throws a SerializationException during deserialization.
            this.scanObject = (DictionaryObject)info.GetValue(
                "scanObject", typeof(DictionaryObject));
        }

        /// <summary>
        /// Gets the network scan configuration object that originated the exception
        /// </summary>
        public DictionaryObject ConfigurationObjet {
            // Returns null when the exception was created without a scan object.
            get { return scanObject; }
        }

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // The key must stay distinct from the names Exception uses for its own fields; the
            // value is written even when it is null.
            info.AddValue("scanObject", this.scanObject, typeof(DictionaryObject));
            // The base call adds message, inner exception and stack data, which the base
            // deserialization constructor expects to find.
            base.GetObjectData(info, context);
        }
    }
}
