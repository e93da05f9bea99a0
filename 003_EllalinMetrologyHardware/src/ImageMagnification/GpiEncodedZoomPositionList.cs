/*
 * Reads and writes a list of GPI encoded zoom positions kept as an XML file. PerformLoad parses
 * the children of the StandardPositions element into GpiEncodedZoomPosition objects, filling each
 * from its XML attributes by name through DynamicCall.TryInvoke. Write builds a ZoomList document
 * with a Settings element and one element per position, produced by each position's own
 * ToXmlElement. The file-name constructor and Load both go through PerformLoad, and Positions
 * exposes the same collection instance the loader fills.
 */
using System;
using System.IO;
using System.Xml;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
  public class GpiEncodedZoomPositionList
  {
    #region Member Variables

    private static readonly ILog log =
      LogManager.GetLogger(typeof(GpiEncodedZoomPositionList));
    private GpiEncodedZoomPositionCollection positions;

    #endregion

    #region Constructors

    public GpiEncodedZoomPositionList()
    {
      positions = new GpiEncodedZoomPositionCollection();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GpiEncodedZoomPositionList"/> class.
    /// </summary>
    /// <param name="fileName">The name of the file that contains the zoom position configuration data.</param>
    public GpiEncodedZoomPositionList(string fileName)
    {
      // The collection must exist before loading, because PerformLoad clears it and then adds to
      // it.
      positions = new GpiEncodedZoomPositionCollection();
      Load(fileName);
    }
    #endregion

    #region Methods


    /// <summary>
    /// Loads the specified file and initializes this object with its content.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    public void Load(string fileName)
    {
      PerformLoad(fileName);
    }

    public void Write(string fileName)
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml("<ZoomList FileVersion='1.0'> </ZoomList>");
      XmlDeclaration xmldecl;
      xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
      // The declaration is inserted before the root element so that it comes first in the saved
      // file.
      doc.InsertBefore(xmldecl, doc.DocumentElement);

      XmlElement xmlSettings = CreateSettingsNode(doc);
      doc.DocumentElement.AppendChild(xmlSettings);

      XmlElement xmlPositions = doc.CreateElement("StandardPositions");
      doc.DocumentElement.AppendChild(xmlPositions);

      foreach (ZoomPosition position in positions)
      {
        XmlElement xmlElement = position.ToXmlElement(doc);
        // The StandardPositions element created above is found again by name through the root's
        // indexer.
        doc.DocumentElement["StandardPositions"].AppendChild(xmlElement);
      }

      doc.Save(fileName);
    }

    private void PerformLoad(string fileName)
    {
      if (log.IsDebugEnabled)
      {
        string format = "Reading GPI Encoded Zoom position file {0}";
        log.Debug(string.Format(format, fileName));
      }
      // Clearing first means that when an XmlException is caught, the list stays empty rather than
      // keeping earlier entries. Other exceptions, such as a missing file, reach the caller.
      positions.Clear();

      try
      {
        XmlDocument xmlFile = new XmlDocument();
        // A null resolver stops the parser from fetching external resources such as DTDs.
        xmlFile.XmlResolver = null;
        // FileShare.ReadWrite lets the file be read while another handle has it open for writing.
        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
        
          xmlFile.Load(stream);
        }

        XmlNodeList nl = xmlFile.DocumentElement.GetElementsByTagName("StandardPositions");
        // This local shadows the field, so the loop adds to the collection through this.positions.
        XmlNode positions = nl[0]; ;

        foreach (XmlNode xn in positions.ChildNodes)
        {
          XmlNode infoNode = xn.SelectSingleNode("Info");
          // Whitespace, comments and elements without an Info child are skipped.
          if (xn.NodeType != XmlNodeType.Element || infoNode == null)
          {
            continue;
          }
          ZoomInfo zn = new ZoomInfo();
          // The ZoomInfo is filled from the Info attributes first because the position is
          // constructed around it. The position's own attributes are applied afterwards.
          SetProperties(zn, infoNode);

          GpiEncodedZoomPosition newPosition = new GpiEncodedZoomPosition(zn);
          SetProperties(newPosition, xn);

          this.positions.Add(newPosition);
        }

      }
      catch(XmlException )
      {
        // The fiel is either empty or invalid and should be recreated.
        // Not treating this as a true error case since this will be recreated.
        log.Debug("The encoded zoom configuration file was either empty or malformed, and will need to be recreated.");
      }
      

      if (log.IsDebugEnabled)
      {
        // The local from the try block is out of scope here, so this count is the field's.
        string logMessage = string.Format ("Zoom position list contained {0} position(s).", positions.Count);
        log.Debug(logMessage);
      }
    }

    /// <summary>
    /// Each attribute name is used as a member name on the target, with its string value passed as
    /// the argument. The outcome of each call is not examined.
    /// </summary>
    private static void SetProperties(object target, XmlNode properties)
    {
      object returnValue = null;
      foreach (XmlAttribute attribute in properties.Attributes)
      {
        DynamicCall.TryInvoke(target, attribute.Name, attribute.Value, out returnValue);
      }
    }

    private static XmlElement CreateSettingsNode(XmlDocument doc)
    {
      XmlElement settings = doc.CreateElement("Settings");

      XmlAttribute option1 = doc.CreateAttribute("Option1");
      option1.Value = "true";
      settings.Attributes.Append(option1);

      return settings;
    }
    #endregion

    #region Properties

    public GpiEncodedZoomPositionCollection Positions
    {
      get { return positions; }
    }
    #endregion


  }
}
