/*
 * Holds one objective's attributes as read-only values and writes them back in the same attribute
 * layout. The constructor reads each attribute once through GetAttribute. A missing text attribute
 * becomes an empty string and a missing numeric one becomes 0. ToXmlElement writes the stored
 * fields under the same attribute names with the same invariant culture, so its output can be
 * passed back to the constructor.
 */
using System.Globalization;
using System.Xml;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// An objective of the master objective list, read from and written to its
    /// &lt;Objective ObjectiveId Name NA Obliquity NominalMagnification/&gt; element.
    /// </summary>
    public class Objective
    {
        private string objectiveId;
        private string name;
        private double na;
        private double obliquity;
        private double nominalMagnification;

        public Objective(XmlNode node)
        {
            // An absent ObjectiveId or Name yields an empty string rather than null, so
            // ToXmlElement then writes an empty attribute instead of leaving it out.
            this.objectiveId = GetAttribute(node, "ObjectiveId", string.Empty);
            this.name = GetAttribute(node, "Name", string.Empty);
            // Invariant culture makes "0.55" read as 0.55 on every locale. A present but
            // non-numeric value makes double.Parse throw, so the constructor fails and no object
            // is created.
            this.na = double.Parse(GetAttribute(node, "NA", "0"), CultureInfo.InvariantCulture);
            this.obliquity = double.Parse(GetAttribute(node, "Obliquity", "0"), CultureInfo.InvariantCulture);
            this.nominalMagnification = double.Parse(GetAttribute(node, "NominalMagnification", "0"), CultureInfo.InvariantCulture);
        }

        public string ObjectiveId
        {
            get { return this.objectiveId; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public double NA
        {
            get { return this.na; }
        }

        public double Obliquity
        {
            get { return this.obliquity; }
        }

        public double NominalMagnification
        {
            get { return this.nominalMagnification; }
        }

        public XmlElement ToXmlElement(XmlDocument doc)
        {
            // The element is created by doc but not appended to it; the caller must insert it.
            // Numbers are formatted with the culture the constructor parses with, so a file
            // written on one locale reads on another.
            XmlElement element = doc.CreateElement("Objective");
            element.SetAttribute("ObjectiveId", this.objectiveId);
            element.SetAttribute("Name", this.name);
            element.SetAttribute("NA", this.na.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("Obliquity", this.obliquity.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("NominalMagnification", this.nominalMagnification.ToString(CultureInfo.InvariantCulture));
            return element;
        }

        public override string ToString()
        {
            // Returns the display name, which is empty when the Name attribute was absent.
            return this.name;
        }

        /// <summary>
        /// Only tests whether the attribute is present, so an empty value is passed through; for NA
        /// and the other numbers it then fails in double.Parse. XmlNode.Attributes is null for
        /// non-element nodes, so node must be an element.
        /// </summary>
        private static string GetAttribute(XmlNode node, string attributeName, string defaultValue)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            return attribute != null ? attribute.Value : defaultValue;
        }
    }
}
