/*
 * Holds the status, description and version attributes of the first Transform element in an XML
 * stream, which the system info loader reads after each XSLT pass to detect a failed conversion.
 */
using System;
using System.Xml;

namespace Ellalin.Metrology.Hardware
{
	internal class TransformStatus
	{
		private string transformStatus;
		private string transformDescription;
		private string transformVersion;

		public TransformStatus()
		{
		}

		public TransformStatus(string status, string description, string version)
		{
			transformStatus = status;
			transformDescription = description;
			transformVersion = version;
		}

		/// <summary>
		/// Scans forward to a Transform element, stopping at the first end element or at end of
		/// input. When none is found, all three values stay null.
		/// </summary>
		public void ReadXml(XmlReader xr)
		{
			if (xr != null)
			{
				while (!xr.EOF && xr.NodeType != XmlNodeType.EndElement)
				{
					if (xr.NodeType == XmlNodeType.Element && xr.Name == "Transform")
					{
						transformStatus = xr.GetAttribute("status");
						transformDescription = xr.GetAttribute("description");
						transformVersion = xr.GetAttribute("version");
						break;
					}
					xr.Read();
				}
			}
		}

		public string Status
		{
			get
			{ 
				return transformStatus;
			}
		}
		public string Description
		{
			get
			{
				return transformDescription;
			}
		}

		public string Version
		{
			get
			{
				return transformVersion;
			}
		}
	}
}
