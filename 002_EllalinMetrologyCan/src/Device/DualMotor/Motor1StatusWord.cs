/*
 * Wraps a status integer in a BitVector32 and reads single flags and a two-bit home field through
 * static sections laid out from bit 0 upward. A static field initializer builds those sections
 * once, and every property relies on them being in place before it reads the word. Equality and
 * hashing depend only on the stored word, so two instances built from the same integer compare
 * equal and hash alike.
 */
namespace Ellalin.Metrology.Can.Device.DualMotor
{
    using System;
    using System.Collections.Specialized;

    public struct Motor1StatusWord
    {
        /// <summary>
        /// These masks match the section layout built below: bits 0 to 3 are single flags, bits 4
        /// and 5 (HomeBit1 and HomeBit2) form the home field, and bits 6 and 7 are the limits.
        /// </summary>
        public const int EnableBit = 0x1;
        public const int MovingBit = 0x2;
        public const int FollowingErrorBit = 0x4;
        public const int ExternalEnableBit = 0x8;
        public const int HomeBit1 = 0x10;
        public const int HomeBit2 = 0x20;
        public const int NegativeLimitBit = 0x40;
        public const int PositiveLimitBit = 0x80;

        // status word contents
        private BitVector32 statusWord;

        // bit vectors to decode status word
        private static BitVector32.Section enabled;
        private static BitVector32.Section moving;
        private static BitVector32.Section followingError;
        private static BitVector32.Section externalEnable;
        private static BitVector32.Section homeStatus;
        private static BitVector32.Section negativeLimit;
        private static BitVector32.Section positiveLimit;

        /// <summary>
        /// Decoded status word
        /// </summary>
        /// <param name="statusWord">encoded status word</param>
        public Motor1StatusWord(int statusWord)
        {
            // Any int is accepted; bits above 7 are kept in the word and take part in equality and
            // hashing, but no property decodes them.
            this.statusWord = new BitVector32(statusWord);
        }

        /// <summary>
        /// Equalized comparitor
        /// </summary>
        /// <param name="obj">System.Object - </param>
        /// <returns>bool</returns>
        public override bool Equals(Object obj)
        {
            // Null or a boxed value of any other type returns false before the cast, so the cast
            // never throws.
            if (!(obj is Motor1StatusWord))
                return false;

            return (Equals((Motor1StatusWord)obj));
        }

        /// <summary>
        /// Equalized comparitor
        /// </summary>
        /// <param name="obj">System.Object - </param>
        /// <returns>bool</returns>
        public bool Equals(Motor1StatusWord obj)
        {
            // BitVector32 equality compares its whole Data integer, so all 32 bits must match, not
            // only the eight decoded ones.
            if (!statusWord.Equals(obj.statusWord))
                return false;
            return true;
        }

        /// <summary>
        /// Equalized Comparitor
        /// </summary>
        /// <param name="s1">Motor1StatusWord</param>
        /// <param name="s2">Motor1StatusWord</param>
        /// <returns>bool</returns>
        public static bool operator ==(Motor1StatusWord s1, Motor1StatusWord s2)
        {
            return s1.Equals(s2);
        }

        /// <summary>
        /// Not equalized Comparitor
        /// </summary>
        /// <param name="s1">Motor1StatusWord</param>
        /// <param name="s2">Motor1StatusWord</param>
        /// <returns>bool</returns>
        public static bool operator !=(Motor1StatusWord s1, Motor1StatusWord s2)
        {
            // Defined through == so both operators always agree with Equals.
            return (!(s1 == s2));
        }

        /// <summary>
        /// Hash code
        /// </summary>
        /// <returns>int</returns>
        public override int GetHashCode()
        {
            return statusWord.GetHashCode();
        }

        /// <summary>
        /// Returns zero so it can run from a static field initializer, which fills the static
        /// sections before any instance reads them.
        /// </summary>
        private static int InitializeMotor1StatusWord()
        {
            // Each CreateSection call places its section right after the one passed in; a maximum
            // of 1 takes one bit and a maximum of 3 takes two, so homeStatus covers bits 4 and 5,
            // negativeLimit bit 6 and positiveLimit bit 7.
            enabled = BitVector32.CreateSection(1);
            moving = BitVector32.CreateSection(1, enabled);
            followingError = BitVector32.CreateSection(1, moving);
            externalEnable = BitVector32.CreateSection(1, followingError);
            homeStatus = BitVector32.CreateSection(3, externalEnable);
            negativeLimit = BitVector32.CreateSection(1, homeStatus);
            positiveLimit = BitVector32.CreateSection(1, negativeLimit);
            return 0;
        }

        // static initializer to create bit vector sections
        private static int dummy = InitializeMotor1StatusWord();

        /// <summary>
        /// Gets the status word
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 StatusWord
        {
            // Convert.ToUInt16 throws OverflowException when Data is negative or above 65535, so a
            // word built from 0x10000 makes this getter throw.
            get { return Convert.ToUInt16(statusWord.Data); }
        }

        /// <summary>
        /// Gets a value indicating whether the reported status is enabled
        /// </summary>
        public bool IsEnabled
        {
            // A one-bit section reads as 0 or 1; for example, word 0x03 makes both IsEnabled and
            // IsMoving true.
            get { return (statusWord[enabled] != 0); }
        }

        /// <summary>
        /// Gets a value indicating whether the reported status is moving
        /// </summary>
        public bool IsMoving
        {
            get { return (statusWord[moving] != 0); }
        }

        /// <summary>
        /// Gets a value indicating whether the reported status has a following error
        /// </summary>
        public bool FollowingError
        {
            get { return (statusWord[followingError] != 0); }
        }

        /// <summary>
        /// Gets a value indicating whether the reported status is externally enabled
        /// </summary>
        public bool ExternallyEnabled
        {
            get { return (statusWord[externalEnable] != 0); }
        }

        /// <summary>
        /// Gets the reported home status
        /// </summary>
        public MotorHomeStatus HomeStatus
        {
            // The two-bit field yields 0 to 3, so word 0x10 gives 1 and word 0x30 gives 3; the
            // cast does not check that the number is a defined MotorHomeStatus value.
            get { return (MotorHomeStatus)(statusWord[homeStatus]); }
        }

        /// <summary>
        /// Gets a value indicating whether reported as in a negative limit
        /// </summary>
        public bool InNegativeLimit
        {
            // Set when bit 6 (0x40) is on, for example word 0x41 reads as enabled and in the
            // negative limit.
            get { return (statusWord[negativeLimit] != 0); }
        }

        /// <summary>
        /// Gets a value indicating whether reported as in a positive limit
        /// </summary>
        public bool InPositiveLimit
        {
            // Set when bit 7 (0x80) is on; both limit properties can be true at once if the word
            // has both bits set.
            get { return (statusWord[positiveLimit] != 0); }
        }
    }
}
