/*
 * Wraps a motor status word in a BitVector32 and exposes each flag as a bool, with each property
 * testing one single-bit mask from the constants. Two snapshots are equal only when every stored
 * bit matches, including bits with no named property. The hash comes from the same word, so
 * equality and hashing agree.
 */
using System;
using System.Collections.Specialized;

namespace Ellalin.Metrology.Can.Device.IpsMotor
{
    public struct IpsMotorStatus
    {
        public const int EnableBit = 0x0001;
        public const int MovingBit = 0x0040; //64
        public const int FaultBit = 0x0080; //128
        public const int InPositionBit = 0x0400; //1024
        public const int LimitStatusBit = 0x0800; //2048
        public const int HomeErrorBit = 0x1000; //4096
        public const int FollowingErrorBit = 0x2000; //8192
        public const int HomedBit = 0x4000; //16384
        public const int ErrorOccuredBit = 0x8000; //32768
        BitVector32 statusWord;
        /// <summary>
        /// Keeps all 32 bits as given. A default instance, made without this constructor, holds
        /// zero, so every flag reads false.
        /// </summary>
        public IpsMotorStatus(Int32 statusWord)
        {
            this.statusWord = new BitVector32(statusWord);
        }
        public override bool Equals(object obj)
        {
            if (!(obj is IpsMotorStatus)) return false;
            return Equals((IpsMotorStatus)obj);
        }
        
        public bool Equals(IpsMotorStatus obj)
        {
            if (!statusWord.Equals(obj.statusWord)) return false;
            return true;
        }

        public static bool operator ==(IpsMotorStatus s1, IpsMotorStatus s2)
        {
            return s1.Equals(s2);
        }

        public static bool operator !=(IpsMotorStatus s1, IpsMotorStatus s2)
        {
            return !(s1 == s2);
        }

        public override int GetHashCode()
        {
            return statusWord.GetHashCode();
        }

        /// <summary>
        /// Convert.ToUInt16 throws OverflowException when the stored value is negative or above
        /// 65535, for example a word built from 0x10000.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 StatusWord { get { return Convert.ToUInt16(statusWord.Data); } }
        public bool IsEnabled { get { return statusWord[EnableBit]; } }
        public bool IsMoving { get { return statusWord[MovingBit]; } }
        public bool IsFaultSignaled { get { return statusWord[FaultBit]; } }
        public bool InPosition { get { return statusWord[InPositionBit]; } }
        public bool InLimit { get { return statusWord[LimitStatusBit]; } }
        public bool IsHomeErrorSignaled { get { return statusWord[HomeErrorBit]; } }
        public bool IsFollowingErrorSignaled { get { return statusWord[FollowingErrorBit]; } }
        public bool IsHomed { get { return statusWord[HomedBit]; } }
        public bool IsErrorSignaled { get { return statusWord[ErrorOccuredBit]; } }
        /// <summary>
        /// Reads the same FollowingErrorBit mask as IsFollowingErrorSignaled, so the two always
        /// agree.
        /// </summary>
        public bool FollowingError { get { return statusWord[FollowingErrorBit]; } }

    }
}
