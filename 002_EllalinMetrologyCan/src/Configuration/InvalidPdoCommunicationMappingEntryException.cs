/*
 * Exception for a faulty entry in a PDO communication mapping that can also name the offending
 * mapping record; that name survives serialization because GetObjectData writes it and the
 * protected constructor reads it back under the same key.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    using System;
    using System.Text;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Security;

    [Serializable]
    public class InvalidPdoCommunicationMappingEntryException : Exception, ISerializable
    {
        /// <summary>
        /// Set to an empty string by the message-only constructors, while the constructor taking
        /// only a message and an inner exception leaves it null.
        /// </summary>
        string mappingRecordName;

        public InvalidPdoCommunicationMappingEntryException()
        {
            this.mappingRecordName = String.Empty;
        }

        public InvalidPdoCommunicationMappingEntryException(string message)
            : base(message)
        {
            this.mappingRecordName = String.Empty;
        }

        public InvalidPdoCommunicationMappingEntryException(string message, string mappingRecordName)
            : base(message)
        {
            this.mappingRecordName = mappingRecordName;
        }

        public InvalidPdoCommunicationMappingEntryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public InvalidPdoCommunicationMappingEntryException(string message, string mappingRecordName, Exception innerException)
            : base(message, innerException)
        {
            this.mappingRecordName = mappingRecordName;
        }

        protected InvalidPdoCommunicationMappingEntryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData, otherwise deserialization
            // cannot find the stored name.
            this.mappingRecordName = info.GetString("MappingRecordName");
        }

        public string MappingRecordName
        {
            get
            {
                return this.mappingRecordName;
            }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The name is added before the base class stores its own fields.
            info.AddValue("MappingRecordName", this.mappingRecordName);
            base.GetObjectData(info, context);
        }
    }
}
