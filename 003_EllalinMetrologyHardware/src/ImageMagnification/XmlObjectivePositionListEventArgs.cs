namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    using System;
    using System.Xml;

    /// <summary>
    /// Defines attributes and methods for objects that wish to handle 
    /// XmlObjectivePositionList events.
    /// </summary>
    public class XmlObjectivePositionListEventArgs : EventArgs
    {
        private XmlDocument xmlDocument;
        private ObjectiveCollection objectiveList;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlObjectivePositionListEventArgs"/> class.
        /// </summary>
        /// <param name="xmlDocument">
        /// <para>
        /// The document containing the zoom position data.
        /// </para>
        /// </param>
        /// <param name="masterObjectiveList">
        /// <para>
        /// The Master Objecitve List is what is Configured, and is used to 
        /// correlate the values obtained during machine setup via the Graphical
        /// User Interface.
        /// </para>
        /// </param>
        public XmlObjectivePositionListEventArgs(XmlDocument xmlDocument, ObjectiveCollection masterObjectiveList)
        {
            this.xmlDocument = xmlDocument;
            this.objectiveList = masterObjectiveList;
        }

        /// <summary>
        /// Gets the Xml Document containing the Objective and Zoom settings.
        /// </summary>
        public XmlDocument XmlDocument
        {
            get { return this.xmlDocument; }
        }

        /// <summary>
        /// Gets the Master Objecitve List.
        /// </summary>
        /// <value>The Master Objecitve List.</value>
        /// <remarks>The Master Objecitve List is what is Configured, and is used to correlate the values obtained during machine setup via the Graphical User Interface.</remarks>
        public ObjectiveCollection MasterObjectiveList
        {
            get { return this.objectiveList; }
        }
    }
}
