/*
 * Hand-held remote buttons: None is 0, the buttons are 1 to 9, and Repeat is set apart at 255.
 */
namespace Ellalin.Metrology.Can.Device
{
	public enum HandHeldRemoteButtons
	{
		None				= 0x00,
		
		// Remote Control Buttons
		AlignView	  		= 1,
		Measure		  		= 2,
		Escape		 		= 3,
		FocusDown			= 4,
		FocusUp		   		= 5,
		ZoomDown			= 6,
		ZoomUp				= 7,
		Spot				= 8,
		Ring				= 9,
		Repeat				= 255,
	}
}
