using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>Domain object class. Provides storage for CAN Device configuration managment method objects.
    /// Domain Objects provide property grid support for their Expert Mode properties.</summary>
    [Serializable]
    public class DomainObject : DictionaryObject
    {
        private DictionaryEntryAccessType accessType;
        private UInt16 dataType;
        private string defaultValue;
        private string parameterValue;
        private string downloadFile;
        private string uploadFile;

        /// <summary>DomainObject Constructor.</summary>
        public DomainObject() : this(string.Empty) { }

        /// <summary>DomainObject Constructor.</summary>
        /// <param name="parameterName">used as parameter name.</param>
        public DomainObject(string parameterName)
            : base(parameterName)
        {
            defaultValue = string.Empty;
            parameterValue = string.Empty;
            downloadFile = string.Empty;
            uploadFile = string.Empty;
        }
        /// <summary>Gets or sets access type.</summary>
        public DictionaryEntryAccessType AccessType { get { return accessType; } set { accessType = value; } }

        /// <summary>Gets or sets data type.</summary>
        [CLSCompliant(false)]
        public UInt16 Type { get { return dataType; } set { dataType = value; } }

        /// <summary>Gets or sets default value data.</summary>
        public string DefaultValue { get { return defaultValue; } set { defaultValue = value; } }

        /// <summary>Gets or sets parameter value data.</summary>
        public string ParameterValue { get { return parameterValue; } set { parameterValue = value; } }

        /// <summary>Gets or sets download file name. Applies to specified Domain Objects.</summary>
        public string DownloadFile { get { return downloadFile; } set { downloadFile = value; } }

        /// <summary>Gets or sets upload file name. Applies to specified Domain Objects.</summary>
        public string UploadFile { get { return uploadFile; } set { uploadFile = value; } }
    }
}
