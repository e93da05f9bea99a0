/*
 * Decodes an integer turret status into eight boolean flags, one for each bit of the low byte. The
 * value is kept in a BitVector32, and each property indexes it with one of the mask constants, so
 * a flag is true when that single bit is set. Example: state 0x44 makes ZeroVelocity (0x04) and
 * InPosition (0x40) true and every other flag false. Equality and hashing cover the whole 32-bit
 * value, so bits above 0xFF affect equality even though no property reads them.
 */
using System;
using System.Collections.Specialized;

namespace Ellalin.Metrology.Can.Device {
    /// <summary>
    /// Represents the state of a Zoom device turret
    /// </summary>
    public struct ZoomTurretState {
        /// <summary>
        /// Each mask has a single bit set, so callers can combine them to build a state, e.g.
        /// InPositionBit | InDetentBit gives 0xC0.
        /// </summary>
        public const int ClockwiseRotationBit = 0x01;
        public const int NotLoadedBit = 0x02;
        public const int ZeroVelocityBit = 0x04;
        public const int DoorOpenBit = 0x08;
        public const int MoveInProgressBit = 0x10;
        public const int HomingBit = 0x20;
        public const int InPositionBit = 0x40;
        public const int InDetentBit = 0x80;

        /// <summary>
        /// A default instance holds 0, so every flag reads false.
        /// </summary>
        BitVector32 state;

        /// <summary>
        /// Initializes a new instance of the ZoomTurretState structure
        /// </summary>
        /// <param name="state">Integer containing the turret state bits</param>
        public ZoomTurretState(int state) {
            // The whole integer is stored unmasked, upper bits included.
            this.state = new BitVector32(state);
        }

        /// <summary>
        /// Tests whether an object instance is equal to the current instance
        /// </summary>
        /// <param name="obj">Object to be tested</param>
        /// <returns>True if the object instances are equal, false otherwise</returns>
        public override bool Equals(object obj) {
            if (!(obj is ZoomTurretState)) return false;
            return this.Equals((ZoomTurretState)obj);
        }

        /// <summary>
        /// Tests whether an object instance is equal to the current instance
        /// </summary>
        /// <param name="obj">Object to be tested</param>
        /// <returns>True if the object instances are equal, false otherwise</returns>
        public bool Equals(ZoomTurretState obj) {
            // BitVector32 equality compares the full 32-bit data, not just the eight decoded bits.
            if (!this.state.Equals(obj.state))
                return false;
            return true;
        }

        /// <summary>
        /// Compares to ZoomTurretState instances for equality
        /// </summary>
        /// <param name="s1">ZoomTurretState instance to compare</param>
        /// <param name="s2">ZoomTurretState instance to compare</param>
        /// <returns>True if the instances are equal, false otherwise</returns>
        public static bool operator ==(ZoomTurretState s1, ZoomTurretState s2) {
            return s1.Equals(s2);
        }

        /// <summary>
        /// Compares to 8-bit zoom turret payload instances for inequality
        /// </summary>
        /// <param name="s1">ZoomTurretState instance to compare</param>
        /// <param name="s2">ZoomTurretState instance to compare</param>
        /// <returns>True if the object instances are not equal, false otherwise</returns>
        public static bool operator !=(ZoomTurretState s1, ZoomTurretState s2) {
            return !(s1 == s2);
        }

        /// <summary>
        /// Gets the hash code of the current instance
        /// </summary>
        /// <returns>An unsigned integer value</returns>
        public override int GetHashCode() {
            // Hashes the same 32-bit data that Equals compares, so equal states hash alike.
            return state.GetHashCode();
        }

        /// <summary>
        /// Gets a value indicating whether the turret is rotation clockwise
        /// </summary>
        public bool ClockwiseRotation {
            // The int indexer of BitVector32 treats its argument as a mask and is true only when
            // every bit in that mask is set.
            get { return state[ClockwiseRotationBit]; }
        }

        /// <summary>
        /// Gets a value indicating whether a zoom objective is not loaded
        /// </summary>
        public bool NotLoaded {
            // Bit 0x02; true means no objective is loaded, the inverse of a loaded flag.
            get { return state[NotLoadedBit]; }
        }

        /// <summary>
        /// Gets a value indicating whether the turret velocity is zero
        /// </summary>
        public bool ZeroVelocity {
            get { return state[ZeroVelocityBit]; }
        }

        /// <summary>
        /// Gets a value indicating whether the objective changer door is opened
        /// </summary>
        public bool IsDoorOpen {
            // Bit 0x08, read independently of the motion bits, so the door flag can be true while
            // a move is reported.
            get { return state[DoorOpenBit]; }
        } 

        /// <summary>
        /// Gets a value indicating the turret is moving
        /// </summary>
        public bool MoveInProgress {
            get { return state[MoveInProgressBit]; }
        }

        /// <summary>
        /// Gets a value indicating the the zoom turret is homing
        /// </summary>
        public bool Homing {
            get { return state[HomingBit]; }
        }

        /// <summary>
        /// Gets a value indicating that the zoom turret is in position
        /// </summary>
        public bool InPosition {
            get { return state[InPositionBit]; }
        }

        /// <summary>
        /// Gets a value indicating that the zoom turret is in detent
        /// </summary>
        public bool InDetent {
            // Bit 0x80, the highest bit this type decodes; a value of 0x80 sets InDetent alone.
            get { return state[InDetentBit]; }
        }
    }
}
