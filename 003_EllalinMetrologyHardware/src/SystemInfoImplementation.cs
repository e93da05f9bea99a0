/*
 * Locates the system info configuration file and upgrades older versions of it in memory with an
 * embedded XSLT until they reach the schema version. It writes any upgraded content back over the
 * file, validates it against an embedded XSD, and then reads the configuration path and hardware
 * entries from it. Load() without a name first resolves the file through GetControllerFileName,
 * which tries the application setting, then the instrument configuration folder, then config or
 * cfg folders beside the application directory. The results are kept in ConfigurationPath and
 * HardwareInfoCollection, which keep their earlier values when no file is found.
 */
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;

namespace Ellalin.Metrology.Hardware
{
    /// <summary>
    /// Class for reading system info configuration information.
    /// </summary>
    internal class SystemInfoImplementation
    {
        /// <summary>
        /// Every file is brought up to this version before it is read. Files declaring a higher
        /// version are rejected, and lower ones pass through the transform loop in
        /// LoadImplementation.
        /// </summary>
        private static readonly Version SchemaVersion = new Version(1, 0, 0, 0);
        private static readonly ILog log = LogManager.GetLogger(typeof(SystemInfoImplementation));
        private string configurationPath;
        private HardwareInfoCollection hardwareInfoCollection;

        /// <summary>
        /// Loads the instrument configuration 
        /// from the default  path.
        /// </summary>
        public void Load()
        {
            // A null name means none of the candidate locations held an existing file, so nothing
            // is loaded and both properties keep their earlier values.
            string fileName = GetControllerFileName();
            if (fileName != null)
            {
                Load(fileName);
            }
        }

        /// <summary>
        /// Loads the instrument configuration information.
        /// </summary>
        /// <param name="fileName">Configuration file.</param>
        public void Load(string fileName)
        {
            LoadImplementation(fileName);
        }

         /// <summary>
        /// Returns the fully qualified path to the controller file.
        /// </summary>
        /// <returns></returns>
        private static string GetControllerFileName()
        {
            string fileName = ConfigurationManager.AppSettings[@"SystemInfoFileName"];
            
            // A missing setting falls back to a name relative to the current directory. A setting
            // that is present but empty skips the check below and goes straight to the folder
            // searches.
            if (fileName == null)
            {
                fileName = "SystemInfo.config";
            }
            
            if (fileName.Length != 0)
            {
                fileName = Path.GetFullPath(fileName);
                var fi = new FileInfo(fileName);
                if (!fi.Exists)
                {
                    fileName = string.Empty;
                }
            }
            
            // The second candidate is systemInfo.config in the instrument configuration folder,
            // tried only when that folder path is set.
            if (string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(KnownFolders.InstrumentConfigurationPath))
            {
                fileName = KnownFolders.InstrumentConfigurationPath + Path.DirectorySeparatorChar + "systemInfo.config";
                if (!File.Exists(fileName))
                {
                    fileName = string.Empty;
                }
            }

            if (string.IsNullOrEmpty(fileName))
            {
#pragma warning disable 612,618 // for backward compatibility.
                // BaseDirectory normally ends with a separator, so GetDirectoryName returns the
                // directory itself and GetParent returns its parent. For an application in app/bin
                // this searches app/config and then app/cfg.
                fileName = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
                var directoryInfo = Directory.GetParent(fileName);
#pragma warning restore 612,618
                fileName = directoryInfo.FullName;
                string[] paths = { "config", "cfg"};
                int index = 0;
                // The loop stops at the first existing candidate. If neither exists, fileName is
                // left as the cfg path and the final check below turns it into null.
                do
                {
                    fileName = directoryInfo.FullName + Path.DirectorySeparatorChar + paths[index++] +
                               Path.DirectorySeparatorChar + "systemInfo.config";
                    if (File.Exists(fileName))
                    {
                        break;
                    }
                   
                } while (index < paths.Length);
            }
            else
            {
                fileName = Path.GetFullPath(fileName);    
            }

            // This final existence check covers every branch above, so callers get either a full
            // path to an existing file or null.
            fileName = Path.GetFullPath(fileName);
            {
                var fi = new FileInfo(fileName);
                if (!fi.Exists)
                {
                    fileName = null;
                }
            }
            return fileName;
        }

        private void WriteControllerFile(string fileName)
        {
        }

        private void LoadImplementation(string fileName)
        {
            // read file
            // ok is the file the correct version?
            var boardInformation = new List<HardwareInfo>();

            // This first reader only reads the version attribute of the configuration element; it
            // is then closed and reopened from the start.
            var xr = XmlReader.Create(fileName);
            var originalVersion = ReadVersionNumber(xr);

            // any file above the schema version is not readable by this version of the program.
            if (originalVersion > SchemaVersion)
            {
                xr.Close();
                throw new Exception("Can not read system info configuration file, try a more recent version of the program.");
            }
            Version configFileVersion = originalVersion;
            xr.Close();
            xr = XmlReader.Create(fileName);

            // Upgraded XML is written into this memory stream, so the file on disk is only
            // rewritten after every transform pass has reported no error.
            var currentFile = new MemoryStream();

            using (var xw = new XmlTextWriter(currentFile, Encoding.UTF8))
            {

                while (originalVersion != SchemaVersion)
                {
                    // if it is not the correct version number, do the transforms the number until it is.
                    // i.e. noted, that the transform can only move forward.
                    PerformTransform(xr, xw);

                    xr.Close();
                    currentFile.Position = 0;
                    xr = XmlReader.Create(currentFile);
                    originalVersion = ReadVersionNumber(xr);
                    xr.Close();
                    currentFile.Position = 0;

                    xr = XmlReader.Create(currentFile);
                    // The transformed output may carry a Transform element. A status of Error
                    // aborts the load with its description.
                    var ts = new TransformStatus();
                    ts.ReadXml(xr);
                    if (ts.Status == "Error")
                    {
                        string errorMessage = string.Format("Can not convert system info configuration file, {0}", ts.Description);
                        xr.Close();
                        throw new Exception(errorMessage);
                    }
                    xr.Close();
                    currentFile.Position = 0;
                    xr = XmlReader.Create(currentFile);
                }

                // Only a file that needed transforming is overwritten, in formatted form, with the
                // upgraded content. The memory stream is then reopened for validation.
                if (configFileVersion != originalVersion)
                {
                    // save the  current file
                    XmlFormattingWriter.Write(xr, fileName);
                    xr.Close();
                    currentFile.Position = 0;
                    xr = XmlReader.Create(currentFile);
                    
                }

                // Validation runs on the upgraded stream when transforms happened, and otherwise
                // on the reader opened on the original file before the loop.
                var validation = ValidateAgainstXsd(xr);
                if (!validation.IsValid)
                {
                    xr.Close();
                    throw new Exception("Can not read system info configuration file, error in formatting." + Environment.NewLine + validation.ErrorMessage);
                }


                currentFile.Position = 0;
                xr.Close();
                // The document is loaded from the file on disk, which by now holds the upgraded
                // content if any transform ran.
                xr = XmlReader.Create(fileName);

                if (!string.IsNullOrEmpty(fileName) && log.IsInfoEnabled)
                {
                    log.InfoFormat(@"Loading system information from {0}", Path.GetFullPath(fileName));
                }
                var config = new XmlDocument();
                config.Load(xr);
                xr.Close();


                // by now, the document has been validated for content and schema.
                var ns = new XmlNamespaceManager(config.NameTable);
                // XPath queries need a prefix bound to the file's namespace, since unprefixed
                // names would match only elements with no namespace.
                ns.AddNamespace("ellalin", "http://www.ellalin.com/metrology/systeminfo1000");

                XmlNode rootElement = config.DocumentElement;
                XmlNode systemInfoNode = rootElement.SelectSingleNode("ellalin:SystemInfo", ns);
                // ConfigurationPath is optional. When it is absent, the previous value of
                // configurationPath is kept.
                XmlNode cpathNode = systemInfoNode.SelectSingleNode("ellalin:ConfigurationPath", ns);
                if (cpathNode != null)
                {
                    configurationPath = cpathNode.InnerText;
                }

                XmlNode hardwareGroup = systemInfoNode.SelectSingleNode("ellalin:HardwareGroup", ns);
                if (hardwareGroup != null)
                {
                    foreach (XmlNode hardwareNode in hardwareGroup.ChildNodes)
                    {
                        // Only child elements whose name starts with Hardware become entries;
                        // comments and other elements are skipped.
                        if (hardwareNode.Name.StartsWith("Hardware"))
                        {
                            var hardware = new HardwareInfo(hardwareNode);
                            boardInformation.Add(hardware);
                        }
                    }
                }

                // The collection is replaced on every load, so a file without a HardwareGroup
                // yields an empty collection rather than the previous one.
                hardwareInfoCollection = new HardwareInfoCollection(boardInformation);
            }
        }

        private static void PerformTransform(string configFilePath)
        {
            using (Stream xsltStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(SystemInfoImplementation), @"SystemInfoTransform.xslt"))
            {
                var xr = XmlReader.Create(xsltStream);
                var xslt = new XslCompiledTransform();

                xslt.Load(xr);
                xslt.Transform(configFilePath, configFilePath + "2");
            }
        }

        /// <summary>
        /// The XSLT is read from the assembly's embedded resources and compiled on every call, then
        /// applied once from reader to writer.
        /// </summary>
        private static void PerformTransform(XmlReader reader, XmlWriter writer)
        {
            using (Stream xsltStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(SystemInfoImplementation), @"SystemInfoTransform.xslt"))
            {
                var xr = XmlReader.Create(xsltStream);
                var xslt = new XslCompiledTransform();
                xslt.Load(xr);
                xslt.Transform(reader, writer);
            }
        }


        private static Version ReadVersionNumber(XmlNode root)
        {
            var version = new Version(); //  default version.
            if (root != null)
            {
                //<configuration version="1.0.0.0">

                string versionString = XmlAttributeValueConverter.GetStringValue(root, @"version", null);
                if (versionString != null)
                {
                    version = new Version(versionString);
                }
            }

            return version;
        }

        /// <summary>
        /// Advances the reader until it reaches a configuration element and reads its version
        /// attribute. Scanning stops at the first end element or end of input. A missing element or
        /// attribute gives 0.0, which sorts below SchemaVersion.
        /// </summary>
        private static Version ReadVersionNumber(XmlReader xr)
        {
            var version = new Version(); //  default version.
            if (xr != null)
            {
                string versionString = null;

                while (!xr.EOF && xr.NodeType != XmlNodeType.EndElement)
                {
                    if (xr.NodeType == XmlNodeType.Element && xr.Name == "configuration")
                    {
                        versionString = xr.GetAttribute("version");
                        break;
                    }
                    xr.Read();
                }

                if (versionString != null)
                {
                    version = new Version(versionString);
                }
            }
            return version;
        }

        private static ValidationResult ValidateAgainstXsd(string configFilePath)
        {
            // Validate against the latest XSD version
            using (var reader = XmlReader.Create(configFilePath))
            {
                return ValidateAgainstXsd(reader);
            }
        }

        /// <summary>
        /// The XSD is read from embedded resources on each call. A null schema is reported as an
        /// invalid result rather than thrown.
        /// </summary>
        private static ValidationResult ValidateAgainstXsd(XmlReader reader)
        {
            var schemaSet = new XmlSchemaSet();
            XmlSchema schema;
            using (Stream xsdStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(SystemInfoImplementation), @"SystemInfoVersion1000.xsd"))
            {
                schema = XmlSchema.Read(xsdStream, null);
            }
            if (schema == null)
            {
                return new ValidationResult {IsValid = false, ErrorMessage = @"Error reading schema from resource file."};
            }

            schemaSet.Add(schema);
            return XmlValidator.ValidateXmlDocument(reader, schemaSet);
        }


        /// <summary>
        /// Gets or sets the configuration path for the instrument.
        /// </summary>
        /// <value>The configuration path.</value>
        public string ConfigurationPath
        {
            get
            {
                return configurationPath;
            }
            set
            {
                configurationPath = value;
            }
        }


        /// <summary>
        /// Gets or sets the main board information.
        /// </summary>
        /// <value>The main board info.</value>
        public HardwareInfoCollection HardwareInfoCollection
        {
            get
            {
                return hardwareInfoCollection;
            }
            set
            {
                hardwareInfoCollection = value;
            }
        }
    }
}
