/*
 * Represents a zoom setting backed by a ZoomInfo, whose nominal and system magnifications it
 * exposes, writes to XML and uses for ordering. A position whose nominal magnification is zero or
 * less counts as empty: ToString shows "Empty" for it, as it does when there is no ZoomInfo, and
 * CompareTo sorts it after real ones. DTZoomPosition adds an encoder value to the same XML
 * element.
 */
using System.Xml;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	public class ZoomPosition : System.IComparable
    {
        #region Constructors

        public ZoomPosition()
        {
            // Empty.
        }

        public ZoomPosition(ZoomInfo zoomInfo)
        {
            this.zoomInfo = zoomInfo;
        }

        #endregion

        #region Fields

        private ZoomInfo zoomInfo;
        private string positionId;

        #endregion

        #region Properties

        public string PositionId
        {
            get { return this.positionId; }
            set { positionId = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Attribute text comes from double.ToString and so follows the current culture; PositionId
        /// is not written.
        /// </summary>
        public virtual XmlElement ToXmlElement(XmlDocument doc)
        {
            XmlElement zoomElement = doc.CreateElement("Zoom");

            XmlAttribute attribute = doc.CreateAttribute("NominalMagnification");
            attribute.Value = this.NominalMagnification.ToString();
            zoomElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("SystemMagnification");
            attribute.Value = this.SystemMagnification.ToString();
            zoomElement.Attributes.Append(attribute);

            return zoomElement;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// A nominal magnification of 2.5 gives "2.5X".
        /// </summary>
        public override string ToString()
        {
            if (Zoom != null && Zoom.NominalMagnification > 0)
                return NominalMagnification + "X";
            else
                return "Empty";
        }

        #endregion

        #region ZoomInfo Members

        /// <summary>
        /// Reads through Zoom, so it needs a position built with a ZoomInfo; the parameterless
        /// constructor leaves Zoom null.
        /// </summary>
        public double NominalMagnification
        {
            get
            {
                return Zoom.NominalMagnification;
            }
        }

        public double SystemMagnification
        {
            get
            {
                return Zoom.SystemMagnification;
            }
        }

        public ZoomInfo Zoom
        {
            get { return zoomInfo; }
        }

        #endregion

        #region IComparable

        /// <summary>
        /// A null argument ranks below this. Empty positions rank above real ones and equal to each
        /// other, so sorting 5X, Empty, 2X yields 2X, 5X, Empty; two real positions are ordered by
        /// NumberComparer on nominal magnification.
        /// </summary>
        public int CompareTo(ZoomPosition value)
        {
            if (value == null)
                return 1;

            if (value.NominalMagnification <= 0)
                return (NominalMagnification <= 0) ? 0 : -1;

            if (NominalMagnification <= 0)
                return 1;

            return (NumberComparer.Compare(NominalMagnification, value.NominalMagnification));
        }

        /// <summary>
        /// Any object that is not a ZoomPosition becomes null through the as cast and so compares
        /// as smaller, giving 1.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            return this.CompareTo(obj as ZoomPosition);
        }

        #endregion
    }

	public class DTZoomPosition : ZoomPosition
	{
		#region Constructors

		public DTZoomPosition(ZoomInfo info) : base(info)
		{
			// Empty.
		}

		#endregion

		#region Fields

		private int encoderValue;

		#endregion

		#region Properties

		public int EncoderValue
		{
			get { return encoderValue; }
			set { encoderValue = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The element ends up with NominalMagnification, SystemMagnification and EncoderValue
		/// attributes in that order.
		/// </summary>
		public override XmlElement ToXmlElement(XmlDocument doc)
		{
			XmlElement zoomElement = base.ToXmlElement(doc);

			XmlAttribute attribute = doc.CreateAttribute("EncoderValue");
			attribute.Value = this.EncoderValue.ToString();
			zoomElement.Attributes.Append(attribute);
			
			return zoomElement;
		}

		#endregion
	}
}
