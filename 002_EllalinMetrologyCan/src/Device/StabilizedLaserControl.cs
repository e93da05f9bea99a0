/*
 * Holds a laser's control word in a BitVector32 and exposes it as a 16-bit value with an enable
 * test. Instances compare and hash by the stored word alone, so two controls built from the same
 * int are equal and share a hash code.
 */
using System.Collections.Specialized;

namespace Ellalin.Metrology.Can.Device
{
    public class StabilizedLaserControl
    {
        public const int EnableBit = 0x00000001;
        private BitVector32 controlWord;

        public StabilizedLaserControl(int controlWord)
        {
			this.controlWord = new BitVector32(controlWord);
		}

        [System.CLSCompliant(false)]
        public static ushort SetEnabled(ushort controlWord, bool enabled)
        {
            return (ushort)(enabled ? controlWord | EnableBit : controlWord & ~EnableBit);
        }

        public void SetEnabled()
        {
            // Replaces the whole word, so every bit other than EnableBit is cleared.
            controlWord = new BitVector32(EnableBit);
        }
        
        public override bool Equals(object obj)
        {
            if (!(obj is StabilizedLaserControl))
                return false;
            else
                return Equals((StabilizedLaserControl)obj);
        }

        public bool Equals(StabilizedLaserControl obj)
        {
            if (false == controlWord.Equals(obj.controlWord))
                return false;
            return true; 
        }

        public static bool operator == (StabilizedLaserControl c1, StabilizedLaserControl c2)
        {
            return ReferenceEquals(c1, null) ? ReferenceEquals(c2, null) : !ReferenceEquals(c2, null) && c1.Equals(c2);
        }

        public static bool operator != (StabilizedLaserControl c1, StabilizedLaserControl c2)
        {
            return !(c1 == c2);
        }

        public override int GetHashCode()
        {
            return controlWord.GetHashCode(); 
        }

        public bool IsEnabled
        {
            // True when EnableBit is set, whatever the other bits of the word.
            get { return (ControlWord & EnableBit) == EnableBit; }
        }

        [System.CLSCompliant(false)]
        public ushort ControlWord
        {
            // Convert.ToUInt16 throws OverflowException when the stored int lies outside 0..65535,
            // and the constructor accepts any int.
            get { return System.Convert.ToUInt16(controlWord.Data); }
        }
    }
}
