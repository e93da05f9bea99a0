/*
 * Event data that hands subscribers a Motor1StatusWord, built either from a raw integer status
 * word or from an existing instance.
 */
using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    public class Motor1StatusWordChangedEventArgs : EventArgs
    {
        private Motor1StatusWord statusWord;

        public Motor1StatusWordChangedEventArgs(Int32 statusWord)
        {
            // The raw integer is wrapped in a new Motor1StatusWord, so both constructors leave the
            // property in the same typed form.
            this.statusWord = new Motor1StatusWord(statusWord);
        }

        public Motor1StatusWordChangedEventArgs(Motor1StatusWord statusWord)
        {
            this.statusWord = statusWord;
        }

        /// <summary>
        /// Status Word of Motor 1
        /// </summary>
        public Motor1StatusWord StatusWord
        {
            get { return statusWord; }
        }
    }
}
