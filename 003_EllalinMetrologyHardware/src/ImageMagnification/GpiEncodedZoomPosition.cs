/*
 * Zoom position that adds a motor position and writes itself as a Zoom XML element. The motor
 * position becomes an attribute of Zoom, and a child Info element carries the nominal and system
 * magnifications, a display name and a zoom id.
 */
using System.Globalization;
using System.Xml;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	/// <summary>
	/// Represents a zoom position using GPI specific encoder information.
	/// </summary>
	public class GpiEncodedZoomPosition : ZoomPosition
	{
		/// <summary>
		/// Private for the codec.  Methods of this class serialize some data
		/// specific to the GPI zoom.
		/// </summary>
		private int motorPosition;

		/// <summary>
		/// Constructor
		/// </summary>
		public GpiEncodedZoomPosition(
			ZoomInfo info)
			: base(info)
		{
		
		}

		/// <summary>
		/// The motor position of this zoom.
		/// </summary>
		public int MotorPosition
		{
			get
			{
				return motorPosition;
			}
			set
			{
				motorPosition = value;
			}
		}

		/// <summary>
		/// Returns an Xml element for this GpiEncodedZoomPosition.
		/// </summary>
		public override XmlElement ToXmlElement(
			XmlDocument doc)
		{
			// The magnifications are written with the invariant culture. The motor position and the
			// display name use the current culture, so the display name's decimal separator follows
			// the machine's settings.
			XmlElement zoomElement = doc.CreateElement("Zoom");
				XmlAttribute motorPositionAttribute = doc.CreateAttribute("MotorPosition");
					motorPositionAttribute.Value = MotorPosition.ToString();
				zoomElement.Attributes.Append(motorPositionAttribute);
				XmlNode infoElement = doc.CreateElement("Info");
				XmlAttribute nominalMagnificationAttribute = doc.CreateAttribute("NominalMagnification");
					nominalMagnificationAttribute.Value = Zoom.NominalMagnification.ToString(CultureInfo.InvariantCulture);
				infoElement.Attributes.Append(nominalMagnificationAttribute);
				XmlAttribute systemMagnificationAttribute = doc.CreateAttribute("SystemMagnification");
					systemMagnificationAttribute.Value = Zoom.SystemMagnification.ToString(CultureInfo.InvariantCulture);
				infoElement.Attributes.Append(systemMagnificationAttribute);
				// Three decimals plus an X: a nominal magnification of 2.5 gives 2.500X. The same
				// text is used as ZoomID, so two positions whose magnifications round alike share
				// an id.
				string displayName = string.Format("{0:0.000}X", Zoom.NominalMagnification);
				XmlAttribute displayNameAttribute = doc.CreateAttribute("DisplayName");
					displayNameAttribute.Value = displayName;
				infoElement.Attributes.Append(displayNameAttribute);
				XmlAttribute zoomIDAttribute = doc.CreateAttribute("ZoomID");
					zoomIDAttribute.Value = displayName;
				infoElement.Attributes.Append(zoomIDAttribute);
				zoomElement.AppendChild(infoElement);

			return zoomElement;
        }
	}
}
