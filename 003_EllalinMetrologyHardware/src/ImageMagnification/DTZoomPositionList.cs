/*
 * Reads and writes a list of zoom positions as XML. Load clears the shared positions collection,
 * then rebuilds it from the file: for each element under the first ZoomPositions node that has an
 * Info child, the Info attributes are applied to a new ZoomInfo, a DTZoomPosition is built from
 * it, and the element's own attributes are applied to that position. Write builds a fresh document
 * with a Settings node and a ZoomPositions node, then appends every position in the collection.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    using System;
    using System.Xml;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Logging;

    public class DTZoomPositionList
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DTZoomPositionList));
        private DTZoomPositionCollection positions;
        public DTZoomPositionList()
        {
            positions = new DTZoomPositionCollection();
        }
        /// <summary>
        /// Chaining to this() creates the collection before Load clears and fills it.
        /// </summary>
        public DTZoomPositionList(string fileName)
            : this()
        {
            Load(fileName);
        }

        public void Load(string fileName)
        {
            PerformLoad(fileName);
        }

        public void Write(string fileName)
        {
            XmlDocument pz_xmlDoc = new XmlDocument();
            // The root carries FileVersion 1.0, and Settings is appended before ZoomPositions.
            pz_xmlDoc.LoadXml("<ZoomList FileVersion='1.0'> </ZoomList>");
            XmlDeclaration pz_xmlDecl = pz_xmlDoc.CreateXmlDeclaration("1.0", null, null);
            pz_xmlDoc.InsertBefore(pz_xmlDecl, pz_xmlDoc.DocumentElement);
            XmlElement settingsNode = CreateSettingsNode(pz_xmlDoc);
            pz_xmlDoc.DocumentElement.AppendChild(settingsNode);
            XmlElement zpNode = pz_xmlDoc.CreateElement("ZoomPositions");
            pz_xmlDoc.DocumentElement.AppendChild(zpNode);
            XmlElement pz_element;
            foreach (ZoomPosition z in positions)
            {
                pz_element = z.ToXmlElement(pz_xmlDoc);
                pz_xmlDoc.DocumentElement["ZoomPositions"].AppendChild(pz_element);
            }
            pz_xmlDoc.Save(fileName);
        }
        private void PerformLoad(string fileName)
        {
            if (log.IsDebugEnabled)
            {
                string msg = string.Format("Reading DT zoom position file {0}", fileName);
                log.Debug(msg);
            }
            // Clearing first means a load replaces earlier contents instead of appending to them.
            positions.Clear();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fileName);
            XmlNodeList list = xmlDoc.DocumentElement.GetElementsByTagName("ZoomPositions");
            // Only the first ZoomPositions element in the file is read.
            XmlNode positionNodes = list[0];

            foreach (XmlNode position in positionNodes.ChildNodes)
            {
                XmlNode info = position.SelectSingleNode("Info");
                // Comments, text nodes and elements without an Info child are skipped.
                if (position.NodeType != XmlNodeType.Element || info == null)
                {
                    continue;
                }
                ZoomInfo zoomInfo = new ZoomInfo();
                // Info attributes fill the ZoomInfo before the position is built, and the
                // position's own attributes are applied after it.
                SetProperties(zoomInfo, info);
                DTZoomPosition pos = new DTZoomPosition(zoomInfo);
                SetProperties(pos, position);
                positions.Add(pos);
            }

            if (log.IsDebugEnabled)
            {
                string msg = string.Format("Zoom position list contained {0} position(s).", positions.Count);
                log.Debug(msg);
            }
        }


        private static void SetProperties(object target, XmlNode properties)
        {
            object settagValue = null;
            foreach (XmlAttribute prop in properties.Attributes)
            {
                // Each attribute name and value is passed on separately, and both the return value
                // and the out value are discarded.
                DynamicCall.TryInvoke(target, prop.Name, prop.Value, out settagValue);
            }
        }

        private XmlElement CreateSettingsNode(XmlDocument doc)
        {
            XmlElement settingsNode = doc.CreateElement("Settings");
            // Create a new attribute
            XmlAttribute newAtt = doc.CreateAttribute("Option1");
            // Every written file gets Option1 set to true, whatever was loaded.
            newAtt.Value = "true";
            // Add the attribute to the document
            settingsNode.Attributes.Append(newAtt);

            return settingsNode;
        }

        private void SetSettingsFromXmlElement(XmlNode node)
        {
        }
        public DTZoomPositionCollection Positions { get { return positions; } }
    }
}
