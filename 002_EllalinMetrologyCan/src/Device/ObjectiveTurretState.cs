/*
 * Wraps a raw turret status register in a value type and exposes five of its bits as read-only
 * flags. The constructor stores the integer in a BitVector32, and every flag property masks that
 * same stored value, so all readings of one instance come from one register snapshot. Equality,
 * the operators and the hash code all use the stored register, so two instances match only when
 * every bit agrees, including bits that no flag reads.
 */
namespace Ellalin.Metrology.Can.Device
{
    using System;
    using System.Collections.Specialized;

    /// <summary>
    /// Immutable struct that describes the objective turret state status register
    /// </summary>
    public struct ObjectiveTurretState
    {
        #region public constants
        /// <summary>
        /// Bit mask for clockwise direction
        /// </summary>
        public const int ClockwiseRotationBit = 0x01 << 0;

        /// <summary>
        /// Velocity is zero
        /// </summary>
        public const int ZeroVelocityBit = 0x01 << 2;

        /// <summary>
        /// Bit mask for move-in-progress
        /// </summary>
        public const int MoveInProgressBit = 0x01 << 4;

        /// <summary>
        /// Bit mask for "desired detent has been reached"
        /// </summary>
        public const int InPositionBit = 0x01 << 6;

        // Turret is in one of the detents
        /// <summary>
        /// Bit mask to indicate in the turret is at rest in a detent
        /// </summary>
        public const int InDetentBit = 0x01 << 7;
        #endregion


        #region private fields
        /// <summary>
        /// Holds the whole register, including bits 1, 3 and 5, which no property tests but which
        /// StatusRegister returns and equality compares. A default instance holds zero, so every
        /// flag reads false.
        /// </summary>
        private BitVector32 state;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor that takes the raw hardware status register
        /// </summary>
        /// <param name="state">hardware status register</param>
        public ObjectiveTurretState(int state)
        {
            // The value is kept as given, with no masking. For example, 0xC4 sets bits 2, 6 and 7,
            // so ZeroVelocity, InPosition and InDetent read true, while ClockwiseRotation and
            // MoveInProgress read false.
            this.state = new BitVector32(state);
        }
        #endregion

        #region BitVector32 Interface
        /// <summary>
        /// Determines if this instance equals the passed object
        /// </summary>
        /// <param name="obj">object to compare against</param>
        /// <returns>true if object value equal</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not this struct, null included, is unequal.
            if (!(obj is ObjectiveTurretState))
            {
                return false;
            }

            // The type check above makes this unboxing cast succeed, and the typed overload does
            // the comparison.
            return Equals((ObjectiveTurretState)obj);
        }

        /// <summary>
        /// Determines if this instance equals the passed state
        /// </summary>
        /// <param name="obj">state to compare against</param>
        /// <returns>true if state values equal</returns>
        public bool Equals(ObjectiveTurretState obj)
        {
            // BitVector32 compares its full 32-bit Data, so two states that agree on all five
            // flags but differ in an unused bit are still unequal.
            if (!this.state.Equals(obj.state))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if thw two states are equal
        /// </summary>
        /// <param name="s1">state to compare</param>
        /// <param name="s2">state to compare</param>
        /// <returns>true if states are equal</returns>
        public static bool operator ==(ObjectiveTurretState s1, ObjectiveTurretState s2)
        {
            return s1.Equals(s2);
        }

        /// <summary>
        /// Determines if thw two states are not equal
        /// </summary>
        /// <param name="s1">state to compare</param>
        /// <param name="s2">state to compare</param>
        /// <returns>true if states are not equal</returns>
        public static bool operator !=(ObjectiveTurretState s1, ObjectiveTurretState s2)
        {
            // Defined as the negation of ==, so the two operators cannot disagree.
            return !(s1 == s2);
        }

        /// <summary>
        /// Returns a hash code value for the current instance.
        /// </summary>
        /// <returns>key used to insert value into hash data structures</returns>
        public override int GetHashCode()
        {
            // Hashes the same register that equality compares, so equal states always give equal
            // hash codes.
            return this.state.GetHashCode();
        }
        #endregion

        #region public accessors
        /// <summary>
        /// Gets a value indicating whether rotation is clockwise
        /// </summary>
        public bool ClockwiseRotation
        {
            // Each mask is a single bit, so the BitVector32 indexer reads true exactly when that
            // bit is set in the stored register.
            get { return this.state[ClockwiseRotationBit]; }
        }

        /// <summary>
        /// Gets a value indicating whether turret movement is finished
        /// </summary>
        public bool ZeroVelocity
        {
            get { return this.state[ZeroVelocityBit]; }
        }

        /// <summary>
        /// Gets a value indicating whether movement is commanded.
        /// If finished moving, this will be false within three seconds of the motion commanded.
        /// </summary>
        public bool MoveInProgress
        {
            get { return this.state[MoveInProgressBit]; }
        }

        /// <summary>
        /// Gets a value indicating whether the turret has stopped at desired position
        /// </summary>
        public bool InPosition
        {
            get { return this.state[InPositionBit]; }
        }

        /// <summary>
        /// Gets a value indicating whether the turret is in one of the mechanical detents
        /// positions (i.e. not moving)
        /// </summary>
        public bool InDetent
        {
            get { return this.state[InDetentBit]; }
        }

        /// <summary>
        /// Gets raw hardware status register
        /// </summary>
        public int StatusRegister
        {
            // Returns the constructor argument unchanged, so passing it to a new
            // ObjectiveTurretState gives an equal instance.
            get { return this.state.Data; }
        }
        #endregion
    }
}
