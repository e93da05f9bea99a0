/*
 * Event data that carries a Motor2StatusWord to handlers when a status word changes.
 */
using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    public class Motor2StatusWordChangedEventArgs : EventArgs
    {
        #region Member Variables
        private Motor2StatusWord statusWord;
        #endregion

        /// <summary>
        /// Wraps the raw integer in a new Motor2StatusWord, so handlers always get the object form
        /// whichever constructor is used.
        /// </summary>
        public Motor2StatusWordChangedEventArgs(int statusWord)
        {
            this.statusWord = new Motor2StatusWord(statusWord);
        }

        public Motor2StatusWordChangedEventArgs(Motor2StatusWord statusWord)
        {
            this.statusWord = statusWord;
        }

        #region Properties
        public Motor2StatusWord StatusWord
        {
            get { return statusWord; }
        }
        #endregion
    }
}
