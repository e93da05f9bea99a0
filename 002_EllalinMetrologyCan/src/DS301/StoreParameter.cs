/*
 * Wraps a raw unsigned parameter value and decodes its two lowest bits into save options: bit 0
 * means saves on command and bit 1 means saves autonomously. The value is kept unchanged and the
 * two flags are independent, so 3 reports both true and 0 reports neither. Equality and hashing
 * use the whole raw value, so two instances with the same low bits but different upper bits
 * compare unequal.
 */
using System;

namespace Ellalin.Metrology.Can.DS301 {
    /// <summary>
    /// Provides configuration parameter store options
    /// </summary>
    /// <remarks>
    /// Calling the saveParameters method with a object property identifier
    /// sets the lower 2 bits of this parameter with the following options:
    /// 
    /// SaveAutonomous: Writes back to the subindex in the EEPROM (nonvolatile)
    /// data storage whenever the value of the parameter is changed by the user.
    /// 
    /// SaveOnCommand: Writes back to the subindex in the EEPROM (nonvolatile)
    /// data storage after being explicitly invoked.
    /// </remarks>
    public struct StoreParameter {
        /// <summary>
        /// The casts below convert the full uint, so upper bits carry into the enum value, but each
        /// test masks them away with a single-flag AND.
        /// </summary>
        [Flags]
        enum ParameterFields {
            SavesOnCommand = 1,
            SavesAutonomously = 2
        }

        /// <summary>
        /// A default-constructed instance holds 0, so both flags read false.
        /// </summary>
        uint parameter;

        /// <summary>
        /// Initializes a new instance of the StoreParameter structure
        /// </summary>
        /// <param name="parameter">An unsigned integer containing
        /// the parameter value</param>
        [CLSCompliant(false)]
        public StoreParameter(uint parameter) {
            this.parameter = parameter;
        }

        /// <summary>
        /// Gets the parameter value
        /// </summary>
        [CLSCompliant(false)]
        public uint Parameter {
            get { return this.parameter; }
        }

        /// <summary>
        /// Gets a value indicating that this object property writes
        /// back to the subindex in nonvolatile memory whenever a property
        /// is changed.
        /// </summary>
        public bool SavesAutonomously {
            get {
                ParameterFields fields = (ParameterFields)this.parameter;
                // Example: parameter 6 (binary 110) gives 6 & 2 = 2, so this returns true even
                // though bit 0 is clear.
                if ((fields & ParameterFields.SavesAutonomously) ==
                ParameterFields.SavesAutonomously)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets a value which indicates that this object property writes
        /// back to the subindex in nonvolatile memory whenever an object
        /// property is changed based on an explicit invocation.
        /// </summary>
        public bool SavesOnCommand {
            get {
                ParameterFields fields = (ParameterFields)this.parameter;
                // With parameter 6, 6 & 1 = 0, so this returns false; with 5 (binary 101) it
                // returns true.
                if ((fields & ParameterFields.SavesOnCommand) ==
                ParameterFields.SavesOnCommand)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Tests whether an object instance is equal to the current instance
        /// </summary>
        /// <param name="obj">Object to be tested</param>
        /// <returns>True if the object instances are equal, false otherwise</returns>
        public override bool Equals(object obj) {
            if (!(obj is StoreParameter))
                return false;
            return this.Equals((StoreParameter)obj);
        }

        /// <summary>
        /// Tests whether an object instance is equal to the current instance
        /// </summary>
        /// <param name="value">Object to be tested</param>
        /// <returns>True if the object instances are equal, false otherwise</returns>
        public bool Equals(StoreParameter value) {
            // Compares the entire uint rather than just the two flag bits, so 1 and 5 are unequal
            // although both decode to the same options.
            if (!this.parameter.Equals(value.Parameter)) return false;
            return true;
        }

        /// <summary>
        /// Compares to StoreParameter instances for equality
        /// </summary>
        /// <param name="parameter1">StoreParameter instance to compare</param>
        /// <param name="parameter2">StoreParameter instance to compare</param>
        /// <returns>True if the instances are equal, false otherwise</returns>
        public static bool operator ==(StoreParameter parameter1,
        StoreParameter parameter2) {
            // Both operands are values, so there is no null case to handle.
            return parameter1.Equals(parameter2);
        }

        /// <summary>
        /// Compares to StoreParameter instances for inequality
        /// </summary>
        /// <param name="parameter1">StoreParameter instance to compare</param>
        /// <param name="parameter2">StoreParameter instance to compare</param>
        /// <returns>True if the object instances are not equal, false otherwise</returns>
        public static bool operator !=(StoreParameter parameter1,
        StoreParameter parameter2) {
            return !(parameter1 == parameter2);
        }

        /// <summary>
        /// Gets the hash code of the current instance
        /// </summary>
        /// <returns>An unsigned integer value</returns>
        public override int GetHashCode() {
            // Built on the same raw value as Equals, so equal instances always produce equal hash
            // codes.
            return this.parameter.GetHashCode();
        }
    }
}
