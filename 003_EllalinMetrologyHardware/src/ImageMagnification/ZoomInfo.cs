/*
 * Holds the descriptive data of one zoom position (identifier, display name, nominal and system
 * magnification, and position type) as plain get/set properties that do no checks.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	public class ZoomInfo
	{
		double nominalMagnification;
		double systemMagnification;
		ZoomPositionType zoomType;
		string displayName;
		string zoomId;

		public ZoomInfo()
		{
			// New instances start as Zoom positions. Magnifications stay 0 and strings stay null
			// until they are set.
			zoomType = ZoomPositionType.Zoom;
		}

		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}
		public double NominalMagnification
		{
			get { return nominalMagnification; }
			set { nominalMagnification = value; }
		}
		public double SystemMagnification
		{
			get { return systemMagnification; }
			set { systemMagnification = value; }
		}
		public ZoomPositionType ZoomType
		{
			get { return zoomType; }
			set { zoomType = value; }
		}

		public string ZoomId
		{
			get { return zoomId; }
			set { zoomId = value; }
		}
	}
}
