using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    /// <summary>
    /// Decoded status word of motor 2. The word has the same bit layout as motor 1's, so it is
    /// read through <see cref="Motor1StatusWord"/>.
    /// </summary>
    public struct Motor2StatusWord
    {
        private readonly Motor1StatusWord statusWord;

        public Motor2StatusWord(int statusWord)
        {
            this.statusWord = new Motor1StatusWord(statusWord);
        }

        [CLSCompliant(false)]
        public UInt16 StatusWord
        {
            get { return this.statusWord.StatusWord; }
        }

        public bool IsEnabled
        {
            get { return this.statusWord.IsEnabled; }
        }

        public bool IsMoving
        {
            get { return this.statusWord.IsMoving; }
        }

        public MotorHomeStatus HomeStatus
        {
            get { return this.statusWord.HomeStatus; }
        }

        public override bool Equals(object obj)
        {
            return obj is Motor2StatusWord && ((Motor2StatusWord)obj).statusWord == this.statusWord;
        }

        public override int GetHashCode()
        {
            return this.statusWord.GetHashCode();
        }

        public static bool operator ==(Motor2StatusWord s1, Motor2StatusWord s2)
        {
            return s1.statusWord == s2.statusWord;
        }

        public static bool operator !=(Motor2StatusWord s1, Motor2StatusWord s2)
        {
            return !(s1 == s2);
        }
    }
}
