/*
 * Event data naming the hand-held remote button that was pressed, fixed at construction and
 * exposed through Button.
 */
using System;

namespace Ellalin.Metrology.Can.Device
{
	public class HandHeldRemoteButtonPressedEventArgs :System.EventArgs
	{
		private HandHeldRemoteButtons  pressedButton;

		public HandHeldRemoteButtonPressedEventArgs(HandHeldRemoteButtons button)
		{
			this.pressedButton = button;
		}

		public HandHeldRemoteButtons Button
		{
			get{ return pressedButton;}
		}
	}
}
