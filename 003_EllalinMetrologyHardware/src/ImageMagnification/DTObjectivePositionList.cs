/*
 * Keeps a list of objective positions in which every entry is a DTObjectivePosition held in a
 * DTObjectivePositionCollection. CreatePositionList installs that collection type. The load
 * (PerformLoad) fills it once from the document's Positions element, looking up each entry's objective in the
 * master list by its ObjectiveId attribute. Saving defers entirely to the base writer.
 * DualTurretObjectivePositions exposes the same Positions storage, typed as the dual-turret
 * collection.
 */
using System;
using System.Xml;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// Provides access to an objective position list for the Dual Turret feature.
    /// </summary>
    [CLSCompliant(true)]
    public class DTObjectivePositionList : ObjectivePositionList
    {
        #region Construction
        /// <summary>
        /// Empty constructor.
        /// </summary>
        public DTObjectivePositionList()
        {
        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="fileName">list filename</param>
        /// <param name="masterList">master objective list</param>
        public DTObjectivePositionList(string fileName, ObjectiveCollection masterList)
            : base(fileName, masterList)
        {
        }
        #endregion

        #region Protected
        /// <summary>
        /// Creates the associated positin list.
        /// </summary>
        protected override void CreatePositionList()
        {
            // Assigned before the base call, so the collection is already the dual-turret type
            // when the base step runs.
            Positions = new DTObjectivePositionCollection();
            base.CreatePositionList();
        }

        /// <summary>
        /// Called before a position list has been loaded from the file.
        /// </summary>
        /// <param name="e">data associated with the event</param>
        protected override void OnLoadingObjectivePositionList(XmlObjectivePositionListEventArgs e)
        {
            base.OnLoadingObjectivePositionList(e);
        }

        /// <summary>
        /// Called before a position list has been saved to the file.
        /// </summary>
        /// <param name="e">data associated with the event</param>
        protected override void OnSavingObjectivePositionList(XmlObjectivePositionListEventArgs e)
        {
            PerformWrite(e.XmlDocument);
            base.OnSavingObjectivePositionList(e);
        }

        /// <summary>
        /// Performs a dual turret list from the xml document with the given master list.
        /// </summary>
        /// <param name="doc">xml document</param>
        /// <param name="masterList">master objective list</param>
        protected override void PerformLoad(XmlDocument doc, ObjectiveCollection masterList)
        {
            // The leading "//" searches the whole document, and the first Positions element found
            // is used. When there is none, the list is left as it is.
            XmlNode posNode = doc.DocumentElement.SelectSingleNode("//Positions");
            if (posNode != null)
            {
                foreach (XmlNode node in posNode.ChildNodes)
                {
                    if (node.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    // Every child node is expected to carry an ObjectiveId attribute. The indexer
                    // yields null when it is absent, so Value would throw.
                    string id = node.Attributes["ObjectiveId"].Value;
                    Objective obj = masterList[id];

                    DTObjectivePosition pos = new DTObjectivePosition(obj);
                    // The same XML node that supplied the id fills in the new position's remaining
                    // properties.
                    ObjectivePositionList.SetProperties(pos, node);
                    Positions.Add(pos);
                }
            }
        }

        /// <summary>
        /// Performs a write to the given document.
        /// </summary>
        /// <param name="doc">xml document</param>
        protected override void PerformWrite(XmlDocument doc)
        {
            // Dual-turret positions add nothing to the written output beyond what the base writes.
            base.PerformWrite(doc);
        }
        #endregion

        #region Public
        /// <summary>
        /// Gets or sets the dual turret objective positions.
        /// </summary>
        public DTObjectivePositionCollection DualTurretObjectivePositions
        {
            // The as cast yields null if Positions holds a collection of some other type.
            [System.Diagnostics.DebuggerStepThrough]
            get { return Positions as DTObjectivePositionCollection; }

            protected set { Positions = value; }
        }
        #endregion
    }
}
