/*
 * Loads a list of filter positions from an XML file. Each position is built from one child of the
 * first FilterPositions element, with properties set from attributes by name. Both the file-name
 * constructor and Load go through PerformLoad, which replaces the whole list.
 */
using System.Collections.Generic;
using System.Xml;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Hardware.Automation
{
    public class DTFilterPositionList
    {
        #region Data Members.

        private List<DTFilterPosition> filters;

        #endregion

        #region Constructor

        public DTFilterPositionList()
        {
            filters = new List<DTFilterPosition>();
        }

        public DTFilterPositionList(string fileName)
            : this()
        {
            PerformLoad(fileName);
        }

        #endregion

        #region Public Methods

        public void Load(string fileName)
        {
            PerformLoad(fileName);
        }

        public void WritePositionFile(string fileName)
        {

        }

        #endregion

        #region Private Methods

        private void PerformLoad(string fileName)
        {
            // The list is cleared before reading, so a load that throws leaves it empty or holding
            // only the positions read so far.
            filters.Clear();

            XmlDocument filterPositionDocument = new XmlDocument();
            filterPositionDocument.XmlResolver = null;
            filterPositionDocument.Load(fileName);

            // Searches all descendants, not only direct children, and uses the first match. A file
            // with no FilterPositions element leaves parentNode null, which throws
            // NullReferenceException.
            XmlNodeList filterPositions = filterPositionDocument.DocumentElement.GetElementsByTagName("FilterPositions");
            XmlNode parentNode = filterPositions[0];
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                XmlNode info = node.SelectSingleNode("Info");
                if (node.NodeType != XmlNodeType.Element || info == null)
                {
                    continue;
                }
                FilterInfo fi = new FilterInfo();               
                SetProperties(fi, info);

                DTFilterPosition fp = new DTFilterPosition(fi);
                SetProperties(fp, node);
                
                this.filters.Add(fp);
            }

        }

        /// <summary>
        /// Passes each attribute's name and value to DynamicCall.TryInvoke on the target and
        /// ignores the returned result.
        /// </summary>
        private static void SetProperties(object target, XmlNode properties)
        {
            object result = null;
            foreach (XmlAttribute item in properties.Attributes)
            {
                DynamicCall.TryInvoke(target, item.Name, item.Value, out result);
            }
        }


        #endregion

        #region Public Properties

        public List<DTFilterPosition> Positions
        {
            get { return filters; }
        }

        #endregion
    }
}
