/*
 * Exceptions for configuration failures: the base type can carry the DictionaryObject involved,
 * and StoreConfigurationException adds a retry count. Each type writes its own field into
 * SerializationInfo in GetObjectData and reads it back by the same key in its protected
 * constructor, deferring to the base for the rest, so the key strings in each pair must match.
 * Constructors that omit the extra data leave the configuration object null and the retry count
 * zero.
 */
using System;
using System.Runtime.Serialization;
using Ellalin.Metrology.Can.Configuration;
using System.Security.Permissions;

namespace Ellalin.Metrology.Can.Network
{
    [System.Serializable]
    public class ConfigurationException : Exception, ISerializable
    {
        /// <summary>
        /// This stays null unless a constructor taking a DictionaryObject supplied it.
        /// </summary>
        private DictionaryObject configurationObject;

        public ConfigurationException()
        {
        }

        public ConfigurationException(string message) : base(message)
        {
        }

        public ConfigurationException(string message, DictionaryObject configurationObject) : base(message)
        {
            this.configurationObject = configurationObject;
        }

        public ConfigurationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ConfigurationException(string message, DictionaryObject configurationObject, Exception innerException) : base(message, innerException)
        {
            this.configurationObject = configurationObject;
        }

        protected ConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // GetValue throws SerializationException if the key is absent, so this depends on
            // GetObjectData having written the entry.
            configurationObject = (DictionaryObject)info.GetValue("ConfigurationObject", typeof(DictionaryObject));
        }

        public DictionaryObject ConfigurationObjet
        {
            get { return configurationObject; }
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The entry is written even when the object is null, so the deserializing constructor
            // always finds the key.
            info.AddValue("ConfigurationObject", configurationObject, typeof(DictionaryObject));
            base.GetObjectData(info, context);
        }
    }


    [System.Serializable]
    public class StoreConfigurationException : ConfigurationException
    {

        /// <summary>
        /// This stays zero for the constructors that take no count.
        /// </summary>
        private readonly int retryCount;
        public StoreConfigurationException()
        {
        }

        public StoreConfigurationException(Int32 retryCount)
        {
            this.retryCount = retryCount;
        }

        public StoreConfigurationException(string message) : base(message)
        {
        }

        public StoreConfigurationException(string message, Int32 retryCount) : base(message)
        {
            this.retryCount = retryCount;
        }

        public StoreConfigurationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public StoreConfigurationException(string message, Exception innerException, Int32 retryCount) : base(message, innerException)
        {
            this.retryCount = retryCount;
        }

        protected StoreConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

            // Reads the key written by the override below; the base constructor has already
            // restored the message and the configuration object.
            retryCount = info.GetInt32("RetryCount");
        }

        public int RetryCount
        {
            get { return retryCount; }
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call then adds the configuration object and the standard exception fields,
            // so a round trip keeps the message, the object and the count.
            info.AddValue("RetryCount", RetryCount);
            base.GetObjectData(info, context);
        }
    }
}
