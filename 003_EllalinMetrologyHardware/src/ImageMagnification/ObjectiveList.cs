using System;
using System.Xml;

using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	/// <summary>
	/// Summary description for ObjectiveList.
	/// </summary>
	public class ObjectiveList
	{
		private ObjectiveCollection objectives;
		private static readonly ILog log = LogManager.GetLogger(typeof(ObjectiveList));

		/// <summary>
		/// Creates empty collection 
		/// </summary>
		public ObjectiveList()
		{
			objectives = new ObjectiveCollection();
		}
		/// <summary>
		/// Creates collection from .xml file
		/// </summary>
		/// <param name="fileName">file to read </param>
        public ObjectiveList(string fileName)
        {
            objectives = new ObjectiveCollection();
            Load(fileName);
        }

		/// <summary>
		/// load the objective file
		/// </summary>
		/// <param name="fileName">filename</param>
		public void Load(string fileName)
		{
			string filenameDebugString;
			if (log.IsDebugEnabled)
			{
				filenameDebugString = string.Format("Reading objectives file {0}", fileName);
				log.Debug(filenameDebugString);
			}
			objectives.Clear();
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			XmlNodeList settingsNodeList = doc.DocumentElement.GetElementsByTagName("Settings");
			SetSettingsFromXmlElement(settingsNodeList[0]);
			XmlNodeList objectivesNodeList = doc.DocumentElement.GetElementsByTagName("Objectives");
			XmlNode objectiveNode = objectivesNodeList[0];
			foreach (XmlNode childNode in objectiveNode.ChildNodes)
			{
				Objective obj = new Objective(childNode);
				objectives.Add(obj);
			}

			if (log.IsDebugEnabled)
			{
				string debugString = string.Format("Objective list contained {0} objectives.", objectives.Count);
				log.Debug(debugString);
			}
		}

		/// <summary>
		/// Save settings to XML file.
		/// </summary>
		/// <param name="fileName">The name of the file to save</param>
        public void WriteObjectiveFile(string fileName)
        {
            XmlDocument settingsDoc = new XmlDocument();
            settingsDoc.LoadXml("<ObjectiveList FileVersion='1.0'> </ObjectiveList>");
            XmlDeclaration decl = settingsDoc.CreateXmlDeclaration("1.0", null, null);
            settingsDoc.InsertBefore(decl, settingsDoc.DocumentElement);
            XmlElement settingsElem = CreateSettingsNode(settingsDoc);
            settingsDoc.DocumentElement.AppendChild(settingsElem);
            XmlElement objsElem = settingsDoc.CreateElement("Objectives");
            settingsDoc.DocumentElement.AppendChild(objsElem);
            foreach (Objective obj in objectives)
            {
                objsElem.AppendChild(obj.ToXmlElement(settingsDoc));
            }
            settingsDoc.Save(fileName);
        }

		private XmlElement CreateSettingsNode(XmlDocument doc)
		{
			XmlElement settings = doc.CreateElement("Settings");
			XmlAttribute option = doc.CreateAttribute("Option1");
			option.Value = "true";
			settings.Attributes.Append(option);
			return settings;
		}
		private void SetSettingsFromXmlElement(XmlNode node)
		{
		}

		/// <summary>
		/// Returns all objectives in the list.
		/// </summary>
		public ObjectiveCollection Objectives
		{
			get { return objectives; }
		}

		/// <summary>
		/// Returns an objective with empty values
		/// </summary>
		public Objective EmptyObjective
		{
			get { return objectives[objectives.Count-1]; }
		}


	}
}
