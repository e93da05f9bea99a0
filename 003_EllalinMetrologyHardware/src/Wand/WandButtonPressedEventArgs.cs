/*
 * Event data naming the wand button that was pressed; the button is fixed at construction and
 * exposed read-only through Button.
 */
using System;

namespace Ellalin.Metrology.Hardware.Wand
{
    public class WandButtonPressedEventArgs : EventArgs
    {
        #region Constructor
        public WandButtonPressedEventArgs(WandButtons button)
        {
            this.pressedButton = button;
        }
        #endregion

        #region Public properties
        public WandButtons Button
        {
            get { return this.pressedButton; }
        }
        #endregion

        #region Private Variables
        private WandButtons pressedButton;
        #endregion
    }
}
