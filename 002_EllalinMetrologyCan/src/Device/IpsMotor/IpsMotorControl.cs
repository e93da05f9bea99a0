/*
 * Holds a motor control word and encodes it for three modes: position mode sets only the enable
 * bit, velocity mode sets the enable and direction bits, and homing sets the direction and brake
 * bits. The static setters return these fixed words and the instance setters overwrite the stored
 * word with the same values. The mode properties read the word back through ControlWord and test
 * it for an exact match with one of these patterns. Equality and hashing both rest on the stored
 * word alone, so two instances holding the same number are equal and hash alike.
 */
using System;
using System.Collections.Specialized;

namespace Ellalin.Metrology.Can.Device.IpsMotor
{
    /// <summary>
    /// Class to decode IPS motor's control word.
    /// </summary>
    public class IpsMotorControl
    {
        #region Fields

        /// <summary>
        /// enable/disable 
        /// </summary>
        public const int EnableBit = 0x0001;

        /// <summary>
        /// Direction bit
        /// </summary>
        public const int DirectionBit = 0x0002;

        /// <summary>
        /// Brake bit
        /// </summary>
        public const int BrakeBit = 0x0004;

        /// <summary>
        /// Edge bit
        /// </summary>
        public const int EdgeBit = 0x0008;

        /// <summary>
        /// Home bit
        /// </summary>
        public const int HomeBit = 0x0010;

        /// <summary>
        /// The whole control word, replaced as a unit by each instance setter; it is never changed
        /// one bit at a time.
        /// </summary>
        private BitVector32 controlWord;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes an instance of IpsMotorControl class.
        /// </summary>
        /// <param name="controlWord">initial control word</param>
        public IpsMotorControl(int controlWord)
        {
            // Any int is accepted here, but ControlWord later narrows it to 16 bits, so a value
            // below 0 or above 0xFFFF is stored yet throws an OverflowException when read.
            this.controlWord = new BitVector32(controlWord);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the control word for profile position mode.
        /// </summary>
        /// <param name="controlWord">motor control word (not used)</param>
        /// <param name="enabled">not used</param>
        /// <returns>updated control word</returns>
        [CLSCompliant(false)]
        public static ushort SetProfilePositionMode(ushort controlWord, bool enabled)
        {
            // Always 0x0001, whatever arguments are passed; the result is the same word that
            // SetProfilePositionMode() stores.
            return IpsMotorControl.EnableBit;
        }

        /// <summary>
        /// Sets profile position mode to control word
        /// </summary>
        public void SetProfilePositionMode()
        {
            // Replaces every bit, so a direction or brake bit set earlier is cleared, and
            // ProfilePositionMode then reports true.
            this.controlWord = new BitVector32(IpsMotorControl.EnableBit);
        }

        /// <summary>
        /// Gets the control word for profile velocity mode.
        /// </summary>
        /// <param name="controlWord">motor control word (not used)</param>
        /// <param name="enabled">not used</param>
        /// <returns>updated control word</returns>
        [CLSCompliant(false)]
        public static ushort SetProfileVelocityMode(ushort controlWord, bool enabled)
        {
            // 0x0001 | 0x0002 gives 3, the same as EnableBit | DirectionBit, which is the value
            // ProfileVelocityMode tests for.
            return EnableBit | DirectionBit;
        }

        /// <summary>
        /// Sets profile velocity mode to control word 
        /// </summary>
        public void SetProfileVelocityMode()
        {
            // Stores 3, clearing all other bits, so only ProfileVelocityMode reports true
            // afterwards.
            this.controlWord = new BitVector32(EnableBit | DirectionBit);
        }

        /// <summary>
        /// Gets the control word for homing mode
        /// </summary>
        /// <param name="controlWord">motor control word (not used)</param>
        /// <returns>homing control word</returns>
        [CLSCompliant(false)]
        public static ushort SetHome(ushort controlWord)
        {
            // 0x0004 | 0x0002 gives 6; the enable bit stays clear, which keeps this word apart
            // from both profile modes.
            return BrakeBit | DirectionBit;
        }

        /// <summary>
        /// Sets home mode in control word.
        /// </summary>
        public void SetHome()
        {
            // Stores 6, the same value as BrakeBit | DirectionBit, so Homing then reports true.
            this.controlWord = new BitVector32(BrakeBit | DirectionBit);
        }

        /// <summary>
        /// Determines whether IpsMotorControl equals another IpsMotorControl
        /// </summary>
        /// <param name="obj">other IpsMotorControl</param>
        /// <returns>['true' if both equal, otherwise 'false']</returns>
        public override bool Equals(object obj)
        {
            // A null argument or an object of another type fails this test, so the result is false
            // and no exception is thrown.
            if (obj is IpsMotorControl)
            {
                return this.Equals((IpsMotorControl)obj); 
            }
            return false;
        }

        /// <summary>
        /// Determines whether IpsMotorControl equals another IpsMotorControl
        /// </summary>
        /// <param name="obj">other IpsMotorControl</param>
        /// <returns>['true' if both equal, otherwise 'false']</returns>
        public bool Equals(IpsMotorControl obj)
        {
            // A null argument is never equal to an instance, since this method can only run on a
            // non-null object.
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            // BitVector32 compares its stored integers, so this check is true exactly when both
            // control words hold the same number.
            if (this.controlWord.Equals(obj.controlWord) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Overloaded equality check operator.
        /// </summary>
        /// <param name="c1">IpsMotorControl 1</param>
        /// <param name="c2">IpsMotorControl 2</param>
        /// <returns>['true' if equal, otherwise 'false']</returns>
        public static bool operator ==(IpsMotorControl c1, IpsMotorControl c2)
        {
            // Two null operands count as equal, while a null on the left with an instance on the
            // right counts as unequal, without calling a method on null.
            if (ReferenceEquals(c1, null))
            {
                return ReferenceEquals(c2, null);
            }
            return c1.Equals(c2);
        }

        /// <summary>
        /// Overloaded '!=' operator
        /// </summary>
        /// <param name="c1">IpsMotorControl 1</param>
        /// <param name="c2">IpsMotorControl 2</param>
        /// <returns>['true' if not equal, otherwise 'false']</returns>
        public static bool operator !=(IpsMotorControl c1, IpsMotorControl c2)
        {
            // Defined as the negation of ==, so the two operators handle null in the same way.
            return !(c1== c2);
        }

        /// <summary>
        /// Get hash code for this instance of IpsMotorControl
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            // Matches Equals: equal control words give equal hash codes.
            return this.controlWord.GetHashCode();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Checks whether control word is for profile position mode
        /// </summary>
        public bool ProfilePositionMode
        {
            get
            {
                // The whole word must equal 1, so a word such as 0x0011, with the home bit also
                // set, does not count as position mode.
                if (this.ControlWord == EnableBit)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks whether control word is for profile velocity mode
        /// </summary>
        public bool ProfileVelocityMode
        {
            get
            {
                // The word must be exactly 3, so a word of 0 or 1 fails this test and so does 7.
                if (this.ControlWord == (DirectionBit | EnableBit))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks whether control word is for home mode
        /// </summary>
        public bool Homing
        {
            get
            {
                // The word must be exactly 6; any word with the enable bit set fails this test.
                if (this.ControlWord == (DirectionBit | BrakeBit))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the control word.
        /// </summary>
        [CLSCompliant(false)]
        public ushort ControlWord
        {
            get
            {
                // Convert.ToUInt16 throws an OverflowException when the stored value lies outside
                // 0 to 65535, and the three mode properties fail in the same way because they read
                // this property.
                return Convert.ToUInt16(controlWord.Data);
            }
        }

        #endregion
    }
}
