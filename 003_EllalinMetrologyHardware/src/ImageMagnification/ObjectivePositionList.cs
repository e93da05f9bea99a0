/*
 * Loads and saves a list of objective positions as XML. Load clears Positions, parses the file,
 * and builds one ObjectivePosition for each element under the first Positions node. Each one is
 * based on the ObjectiveId looked up in a master ObjectiveCollection and then gets its attributes
 * applied by name. Load then raises LoadingObjectivePositionList with the parsed document. Write
 * builds a new document from Positions and raises SavingObjectivePositionList before saving, so
 * handlers can extend the document. CreatePositionList, PerformLoad and PerformWrite are virtual
 * extension points.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    using System;
    using System.Xml;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Logging;

    public class ObjectivePositionList
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ObjectivePositionList));
        /// <summary>
        /// The fields filename and masterList are set by the two-argument constructor or by the
        /// properties. Load does not update either of them.
        /// </summary>
        private string filename = null;
        private ObjectivePositionCollection positions = null;
        private ObjectiveCollection masterList = null;

        public event EventHandler<XmlObjectivePositionListEventArgs> LoadingObjectivePositionList;
        public event EventHandler<XmlObjectivePositionListEventArgs> SavingObjectivePositionList;

        public ObjectivePositionList()
        {
            this.CreatePositionList();
        }

        public ObjectivePositionList(string fileName, ObjectiveCollection masterList)
            : this()
        {
            // This repeats the call already made through this(), but it has no effect because
            // CreatePositionList only creates the collection when the field is null.
            this.CreatePositionList();
            this.filename = fileName;
            this.masterList = masterList;
            // The file is read in the constructor, so load errors come from construction, and an
            // override of PerformLoad runs before a derived constructor's body.
            this.Load(fileName, masterList);
        }

        public void Load(string fileName, ObjectiveCollection objectiveList)
        {
            if (log.IsTraceEnabled)
            {
                string message = string.Format("Reading objective position file {0}", fileName);
                log.Trace(message);
            }

            // Positions are cleared before the file is read, so a missing or malformed file leaves
            // the list empty.
            this.Positions.Clear();

            var doc = new XmlDocument();
            doc.Load(fileName);

            this.PerformLoad(doc, objectiveList);

            // Handlers run after Positions is filled, and they receive the parsed document and the
            // objective list passed to Load.
            this.OnLoadingObjectivePositionList(new XmlObjectivePositionListEventArgs(doc, objectiveList));

            if (log.IsTraceEnabled)
            {
                string message = string.Format("Objective position contained {0} objectives.", this.Positions.Count);
                log.Trace(message);
            }
        }

        public void Write()
        {
            // Uses Filename, which stays null after the parameterless constructor until it is set.
            this.Write(this.Filename);
        }

        public void Write(string fileName)
        {
            var doc = new XmlDocument();
            this.PerformWrite(doc);
            // The event carries no objective list, and it fires before Save, so any nodes a
            // handler adds are written to the file.
            this.OnSavingObjectivePositionList(new XmlObjectivePositionListEventArgs(doc, null));
            doc.Save(fileName);
        }

        protected virtual void OnLoadingObjectivePositionList(XmlObjectivePositionListEventArgs e)
        {
            if (this.LoadingObjectivePositionList != null)
            {
                this.LoadingObjectivePositionList(this, e);
            }
        }

        protected virtual void OnSavingObjectivePositionList(XmlObjectivePositionListEventArgs e)
        {
            if (this.SavingObjectivePositionList != null)
            {
                this.SavingObjectivePositionList(this, e);
            }
        }

        /// <summary>
        /// Called from the constructor. It only creates a collection when none exists yet.
        /// </summary>
        protected virtual void CreatePositionList()
        {
            if (this.positions == null)
            {
                this.positions = new ObjectivePositionCollection();
            }
        }

        protected virtual void PerformWrite(XmlDocument doc)
        {
            // Produces the declaration, then an ObjectivePositions root with FileVersion 1.0,
            // holding a single Positions element with one child per position in list order.
            doc.LoadXml("<ObjectivePositions FileVersion='1.0'> </ObjectivePositions>");

            // add the declaration
            var xmlDeclaration = doc.CreateXmlDeclaration("1.0", null, null);
            doc.InsertBefore(xmlDeclaration, doc.DocumentElement);

            // add the positions node to the document
            var positionsElement = doc.CreateElement("Positions");
            doc.DocumentElement.AppendChild(positionsElement);

            // save out each position
            foreach (var position in this.Positions)
            {
                var element = position.ToXmlElement(doc);
                doc.DocumentElement["Positions"].AppendChild(element);
            }
        }

        protected virtual void PerformLoad(
            XmlDocument doc,
            ObjectiveCollection masterList)
        {
            // Selects the first Positions element anywhere in the document. If there is none,
            // nothing is loaded and no error is raised.
            var version = doc.DocumentElement.SelectSingleNode("//Positions");
            if (version != null)
            {
                foreach (XmlNode objective in version.ChildNodes)
                {
                    // Comments, whitespace and other non-element nodes are skipped.
                    if (objective.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    // An element without an ObjectiveId attribute throws NullReferenceException
                    // here.
                    string id = objective.Attributes["ObjectiveId"].Value;
                    var objInfo = masterList[id];
                    var position = new ObjectivePosition(objInfo);
                    // Every attribute is applied, including ObjectiveId itself.
                    SetProperties(position, objective);
                    // Add throws on a position equal to one already present, which stops the load
                    // with the list partly filled.
                    this.Positions.Add(position);
                }
            }
        }

        protected static void SetProperties(
            object target,
            XmlNode properties)
        {
            object retVal = null;
            foreach (XmlAttribute attribute in properties.Attributes)
            {
                // The attribute name selects the member and its string value is the argument. The
                // result and the returned value are both ignored.
                DynamicCall.TryInvoke(
                    target,
                    attribute.Name,
                    attribute.Value,
                    out retVal);
            }
        }

        public string Filename
        {
            get
            {
                return this.filename;
            }
            // Rejects null and empty names. The constructor writes the field directly, so it
            // bypasses this check.
            set
            {
                if (object.Equals(null, value))
                {
                    throw new ArgumentNullException("filename", "Objective position list filename is a null reference.");
                }
                else if (value.Length == 0)
                {
                    throw new ArgumentException("Objective position list filename is an empty string.", "fileName");
                }

                this.filename = value;
            }
        }

        public ObjectiveCollection MasterList
        {
            get { return this.masterList; }
            set { this.masterList = value; }
        }

        public ObjectivePositionCollection Positions
        {
            get { return this.positions; }
            // The setter is protected so that subclasses can replace the collection.
            protected set { this.positions = value; }
        }
    }
}
