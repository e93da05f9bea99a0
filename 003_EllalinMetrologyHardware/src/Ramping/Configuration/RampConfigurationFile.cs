/*
 * Reads and writes an XML ramp configuration file that holds a version string and a list of ramp
 * device sections. The file-name constructor stores the path and loads it at once. Load
 * deserializes a second instance with XmlSerializer and copies its version and device list into
 * this one, while Save serializes this object to the stored path or to a given one. During each
 * load the static unknown-node and unknown-element handlers are attached and only log, so XML the
 * serializer does not recognise is skipped rather than failing the load.
 */
namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    #region Using Directives

    using System;
    using System.Collections;

    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    using Ellalin.Metrology.Common.Logging;

    #endregion Using Directives

    /// <summary>
    /// This is the class of Xml files that contains a list of ramping device configuration classes.
    /// </summary>
    [XmlRoot("RampConfiguration")]
    [XmlInclude(typeof(AxisRampDeviceSection))]
    [XmlInclude( typeof( AxisRampStoreSection ) )]
    [XmlInclude( typeof( CanVnPowfocRampDeviceSection ) )]
    [XmlInclude( typeof( CanVnPowfocRampStoreSection ) )]
    [XmlInclude( typeof( CanTriplePztRampDeviceSection ) )]
    [XmlInclude( typeof( CanTriplePztRampStoreSection ) )]
    [XmlInclude( typeof( PiDigitalRampDeviceSection))]
    [XmlInclude(typeof(PiDigitalRampStoreSection))]
    public class RampConfigurationFile
    {
        #region Data Members

        /// <summary>
        /// Path used by Load and by the parameterless Save. It is marked XmlIgnore, so a loaded
        /// file never changes the name set on this instance.
        /// </summary>
        private string               configurationFileName;
        /// <summary>
        /// Defaults to "1.0" and is written as the FileVersion attribute. A file without that
        /// attribute leaves the deserialized copy at "1.0", which Load then copies over.
        /// </summary>
        private string               version;

        // Array list that contains the list of Ramp Device Configurations.
        private ArrayList            rampDevices;

        private static readonly ILog log = LogManager.GetLogger(typeof(RampConfigurationFile));

        // Static members necessary to keep static Event handler delegates
        // out of memory until the class is unloaded
        private static XmlNodeEventHandler     unknownNodeEventHandler = new XmlNodeEventHandler( configurationSerializer_UnknownNode );
        private static XmlElementEventHandler  unknownElementEventHandler = new XmlElementEventHandler( configurationSerializer_UnknownElement );

        #endregion Data Members

        #region Object & Object Factory Management

        /// <summary>
        /// This is the constructor for the <see cref="RampConfigurationFile"/> class.
        /// </summary>
        public RampConfigurationFile()
        {
            configurationFileName = string.Empty;
            version = "1.0";
            rampDevices = new ArrayList();
        }

        /// <summary>
        /// This is the constructor for the <see cref="RampConfigurationFile"/> class.
        /// </summary>
        /// <param name="fileName">a <see cref="System.String"/> that contains the name of the ramping configuration file.</param>
        public RampConfigurationFile( string fileName )
            : this()
        {
            // Save the file name for any operations we will perform later,
            // or before whatever load calls we might be doing.
            configurationFileName = fileName;

            // Because loading happens here, this constructor throws whatever Load throws, so a
            // missing or unreadable file prevents the object from being created. The parameterless
            // constructor never touches the disk, and the serializer uses it to build the
            // temporary copy inside Load.
            Load();
        }
        #endregion Object & Object Factory Management

        #region Public Methods

        /// <summary>
        /// Version and the device list are assigned only after deserialization succeeds, so an
        /// exception leaves both at their previous values.
        /// </summary>
        public void Load()
        {
            #region Guard

            // Create an Xml Serializer to deserialize the file.
            XmlSerializer   configurationSerializer = new XmlSerializer( typeof( RampConfigurationFile ) );

            // The handlers are attached for each call and removed in the finally block, so they
            // stay on the serializer only while this method runs.
            configurationSerializer.UnknownNode += RampConfigurationFile.unknownNodeEventHandler;
            configurationSerializer.UnknownElement += RampConfigurationFile.unknownElementEventHandler;

            // Create an XmlTextReader to read the file into and to pass onto the serializer.
            XmlReader       xmlReader = null;

            // CanDeserialize checks whether the reader starts at an element the serializer accepts
            // as its RampConfiguration root. Any other root raises RampConfigurationFileException
            // naming FileName. XmlResolver is set to null so that external resources referenced by
            // the file are not resolved.
            try
            {
                // Get the XmlTextReader.
                xmlReader = new XmlTextReader( configurationFileName ) { XmlResolver = null };

                // See if this file can be deserialized into the object heirarchy.
                if ( configurationSerializer.CanDeserialize( xmlReader ) )
                {
                    // Deserialize the configuration file into the Ramp Device configurations.
                    RampConfigurationFile    configFile = (RampConfigurationFile)configurationSerializer.Deserialize( xmlReader );
 
                    // Assign the deserialized objects to the members.
                    version    = configFile.Version;
                    // Takes over the temporary instance's list instead of copying items one by
                    // one, so the deserialized section objects now belong to this instance.
                    rampDevices = configFile.rampDevices;
                }
                else
                {
                    // Throw exception. Couldn't deserialize the xml file, as structured.
                    throw new RampConfigurationFileException( string.Format( "Invalid ramp configuration file, {0}.", FileName ) );
                }
            }
            finally
            {
                // Close the connection to the file.
                if ( xmlReader != null )   xmlReader.Close();

                configurationSerializer.UnknownNode -= RampConfigurationFile.unknownNodeEventHandler;
                configurationSerializer.UnknownElement -= RampConfigurationFile.unknownElementEventHandler;
            }

            #endregion

        }

        /// <summary>
        /// Writes to FileName. On a default-constructed instance FileName is empty, and
        /// StreamWriter throws ArgumentException for an empty path.
        /// </summary>
        public void Save()
        {
            this.Save(configurationFileName);
        }

        /// <summary>
        /// Overwrites any existing file at fileName and leaves FileName unchanged. The using block
        /// closes the writer even when serialization throws.
        /// </summary>
        public virtual void Save(string fileName)
        {
            #region Guard

            using( StreamWriter streamWriter = new StreamWriter( fileName ) )
            {
                XmlSerializer configurationSerializer = new XmlSerializer( typeof( RampConfigurationFile ) );
                configurationSerializer.Serialize( streamWriter, this );
            }            
            #endregion
        }
        #endregion Public Methods

        #region Event Handlers

        /// <summary>
        /// Only logs, and only when debug logging is enabled. The serializer has already decided to
        /// skip the node, so this handler cannot stop or change a load.
        /// </summary>
        private static void configurationSerializer_UnknownNode( object sender, XmlNodeEventArgs e )
        {
            if ( log.IsDebugEnabled )
                log.DebugFormat( "RampConfiguration file error, unknown node ({0}).", ( e.NodeType ).ToString() );
        }

        private static void configurationSerializer_UnknownElement( object sender, XmlElementEventArgs e )
        {
            if ( log.IsDebugEnabled )
                log.DebugFormat( "RampConfiguration file error, unknown element ({0}).", e.Element.ToString() );
        }
        #endregion Event Handlers

        #region Public Properties

        /// <summary>
        /// This method returns an array of ramp device configurations.
        /// </summary>
        /// <value>RampDeviceSectionBase[]</value>
        [XmlElement("RampDevice", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RampDeviceSectionBase[] RampDevices
        {
            // Returns a new array on every call, so changing that array does not change the stored
            // list, although the section objects inside are shared. With no devices it returns an
            // empty array.
            get
            {
                RampDeviceSectionBase[] stack = new RampDeviceSectionBase[rampDevices.Count];
                
                this.rampDevices.CopyTo( stack );

                return stack;
            }

            // Replaces the whole list. The serializer sets this property with the array it read. A
            // null value throws ArgumentNullException from AddRange after the list has already
            // been cleared.
            set
            {
                this.rampDevices.Clear();

                this.rampDevices.AddRange( value );
            }
        }

        /// <summary>
        /// This method returns a string that contains the version of the ramp configuration file.
        /// </summary>
        /// <value>Returns a <see cref="System.String"/> that contains the version of the ramp configuration file.</value>
        [XmlAttribute("FileVersion")]
        public string Version
        {
            get { return version; }
            set { this.version = value; }
        }

        /// <summary>
        /// This method returns <see cref="System.String"/> that contains the file name of the ramp configuration file.
        /// </summary>
        /// <value>Returns a String that contains the file name of the ramp configuration file.</value>
        [XmlIgnore]
        public string FileName { get { return configurationFileName; } set { configurationFileName = value; }}
        #endregion Public Properties
    }
}
