/*
 * Keeps a motor control word in a BitVector32 and reads or sets two flags in it: enable (mask
 * 0x01) and home (mask 0x02). Each static helper copies a raw ushort into a temporary BitVector32,
 * sets the masked bit and converts the result back. Each instance method calls its helper and
 * returns a new struct, so the original value stays unchanged. Equality and the hash code both use
 * the stored bits.
 */
using System;
using System.Collections.Specialized;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    public struct Motor2ControlWord
    {
        private BitVector32 controlWord;
        public const int EnableBit = 0X01;
        public const int HomeBit = 0X02;


        /// <summary>
        /// Any int is accepted here, but ControlWord converts with Convert.ToUInt16, so a negative
        /// value or one above 0xFFFF throws OverflowException on read.
        /// </summary>
        public Motor2ControlWord(int controlWord)
        {
            this.controlWord = new BitVector32(controlWord);
        }

        [CLSCompliant(false)]
        public ushort ControlWord
        {
            get
            {
                return Convert.ToUInt16(controlWord.Data);
            }
        }

        [CLSCompliant(false)]
        public static ushort SetEnabled(ushort controlWord, bool enabled)
        {
            BitVector32 tempControlWord = new BitVector32(controlWord);
            // The int indexer treats EnableBit as a mask, so only bit 0 changes; 0x02 with true
            // gives 0x03, and 0x03 with false gives 0x02.
            tempControlWord[EnableBit] = enabled;
            return Convert.ToUInt16(tempControlWord.Data);
        }

        public Motor2ControlWord SetEnabled(bool enabled)
        {
            // This reads ControlWord, so it hits the same overflow rule as that property.
            return new Motor2ControlWord(Motor2ControlWord.SetEnabled(ControlWord, enabled));
        }

        [CLSCompliant(false)]
        public static ushort SetHome(ushort controlWord)
        {
            BitVector32 tempControlWord = new BitVector32(controlWord);
            // The home bit can only be set by this type; for example, 0x01 becomes 0x03.
            tempControlWord[HomeBit] = true;
            return Convert.ToUInt16(tempControlWord.Data);
        }

        public Motor2ControlWord SetHome()
        {
            return new Motor2ControlWord( Motor2ControlWord.SetHome(ControlWord));
        }
        public bool Enabled
        {
            get
            {
                return controlWord[EnableBit];
            }
        }

        public bool Homing
        {
            get
            {
                return controlWord[HomeBit];
            }
        }

        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (!(obj is Motor2ControlWord))
            {
                return false;
            }

            // Return true if the fields match:
            return Equals((Motor2ControlWord)obj);
        }

        public bool Equals(Motor2ControlWord obj)
        {
            if (!this.controlWord.Equals(obj.controlWord))
            {
                return false;
            }

            // Return true if the fields match:
            return true;
        }

        public static bool operator ==(Motor2ControlWord c1, Motor2ControlWord c2)
        {
            return c1.Equals(c2);
        }

        public static bool operator !=(Motor2ControlWord c1, Motor2ControlWord c2)
        {
            return !(c1 == c2);
        }

        public override int GetHashCode()
        {
            return controlWord.GetHashCode();
        }
    }
}
