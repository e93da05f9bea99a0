using System;
using System.Collections.Generic;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// ReadOnlyFieldStopPositionCollection is a collection of field stop positions. 
    /// </summary>
    public class ReadOnlyFieldStopPositionCollection : System.Collections.ObjectModel.ReadOnlyCollection<FieldStopPosition>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyFieldStopPositionCollection"/> class.
        /// </summary>
        /// <param name="collection">The collection param is the one that will perform the real work, with the ReadOnlyCollection providing the ReadOnly implememtation.</param>
        public ReadOnlyFieldStopPositionCollection(List<FieldStopPosition> collection) : base(collection)
        {
        }

        /// <summary>
        /// Index search by current Id.
        /// </summary>
        /// <param name="id">The Id used to find the index of the FieldStopPosition.</param>
        /// <returns>The FieldStopPositions index in the collection or -1 if not found.</returns>
        public int IndexOf(string id)
        {
            for (int i = 0; i < Count; i++)
            {
                // allow for case-insensitive comparison
                if (String.Compare(this[i].PositionId, id, true) == 0)
                {
                    return i;
                }
            }

            return -1;
        }
    }


    /// <summary>
    /// Container class for a list of DMFieldStopPosition.
    /// </summary>
    public class  DMFieldStopPositionList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DMFieldStopPositionList"/> class.
        /// </summary>
        public DMFieldStopPositionList()
        {
            fieldStops = new List<DMFieldStopPosition>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DMFieldStopPositionList"/> class with an assoicated Load from disk.
        /// </summary>
        /// <param name="fileName">The path to the DMFieldStopPosition XML filename.</param>
        public DMFieldStopPositionList(string fileName) : this()
        {
            PerformLoad(fileName);
        }

        /// <summary>
        /// Usd to perform and explecit Load action vs at construction time.
        /// </summary>
        /// <param name="fileName">The path to the DMFieldStopPosition XML filename.</param>
        public void Load(string fileName)
        {
            PerformLoad(fileName);
        }

        /// <summary>
        /// Currently does nothing.
        /// </summary>
        /// <param name="fileName">The xml filename path to be saved.</param>
        public void WritePositionFile(string fileName)
        {

        }


        private void PerformLoad(string fileName)
        {
            fieldStops.Clear();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);

            System.Xml.XmlNodeList objectLists = doc.DocumentElement.GetElementsByTagName("FieldStopPositions");

            System.Xml.XmlNode curObjectNodes = objectLists[0];

            foreach (System.Xml.XmlNode child in curObjectNodes.ChildNodes)
            {
                System.Xml.XmlNode infoNode = child.SelectSingleNode("Info");

                if (child.NodeType != System.Xml.XmlNodeType.Element || infoNode == null || infoNode.Attributes == null)
                {
                    continue;
                }

                FieldStopInfo info = new FieldStopInfo();

                SetProperties(info, infoNode);

                DMFieldStopPosition fieldStop = new DMFieldStopPosition(info);

                SetProperties(fieldStop, child);

                fieldStops.Add(fieldStop);

            }

        }


        private static void SetProperties(object target, System.Xml.XmlNode properties)
        {
            object m = null;
            foreach (System.Xml.XmlAttribute attribute in properties.Attributes)
            {
                DynamicCall.TryInvoke (target, attribute.Name, attribute.Value, out m);
            }
        }


        /// <summary>
        /// Gets the field stop positions list.
        /// </summary>
        /// <value>The field stop positions.</value>
        public List<DMFieldStopPosition> Positions
        {
            get { return fieldStops; }
        }

        List<DMFieldStopPosition> fieldStops;

    }

    /// <summary>
    /// Container class for a list of DMAperturePosition.
    /// </summary>
    public class  DMAperturePositionList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DMAperturePositionList"/> class.
        /// </summary>
        public DMAperturePositionList()
        {
            apertures = new List<DMAperturePosition>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DMAperturePositionList"/> class with an assoicated Load from disk.
        /// </summary>
        /// <param name="fileName">The path to the DMAperturePositionList XML filename.</param>
        public DMAperturePositionList(string fileName) : this()
        {
            PerformLoad(fileName);
        }

        /// <summary>
        /// Usd to perform and explecit Load action vs at construction time.
        /// </summary>
        /// <param name="fileName">The path to the DMAperturePositionList XML filename.</param>
        public void Load(string fileName)
        {
            PerformLoad(fileName);
        }

        /// <summary>
        /// Currently does nothing.
        /// </summary>
        /// <param name="fileName">The xml filename path to be saved.</param>
        public void WritePositionFile(string fileName)
        {

        }


        private void PerformLoad(string fileName)
        {
            apertures.Clear();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);

            System.Xml.XmlNodeList objectLists = doc.DocumentElement.GetElementsByTagName("AperturePositions");

            System.Xml.XmlNode curObjectNodes = objectLists[0];

            foreach (System.Xml.XmlNode child in curObjectNodes.ChildNodes)
            {
                System.Xml.XmlNode infoNode = child.SelectSingleNode("Info");

                if (child.NodeType != System.Xml.XmlNodeType.Element || infoNode == null || infoNode.Attributes == null)
                {
                    continue;
                }

                ApertureInfo info = new ApertureInfo();

                SetProperties(info, infoNode);

                DMAperturePosition aperture = new DMAperturePosition(info);

                SetProperties(aperture, child);

                apertures.Add(aperture);

            }

        }

        private static void SetProperties(object target, System.Xml.XmlNode properties)
        {
            object m = null;
            foreach (System.Xml.XmlAttribute attribute in properties.Attributes)
            {
                DynamicCall.TryInvoke (target, attribute.Name, attribute.Value,out m);
            }
        }


        /// <summary>
        /// Gets the aperture positions list.
        /// </summary>
        /// <value>The aperture positions.</value>
        public List<DMAperturePosition> Positions
        {
            get { return apertures; }
        }

        List<DMAperturePosition> apertures;
    }
}
