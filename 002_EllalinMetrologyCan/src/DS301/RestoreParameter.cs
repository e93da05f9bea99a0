/*
 * Wraps a raw 32-bit device parameter value and reports whether its lowest bit, the restore flag,
 * is set; equality compares only that raw value, so two wrappers built from the same number are
 * equal.
 */
namespace Ellalin.Metrology.Can.DS301
{
    using System;

    public struct RestoreParameter
    {
        /// <summary>
        /// Raw value exactly as given to the constructor; nothing in the struct changes it
        /// afterward.
        /// </summary>
        private uint parameter;

        [CLSCompliant(false)]
        public RestoreParameter(uint parameter)
        {
            this.parameter = parameter;
        }

        public override bool Equals(object obj)
        {
            if ( !(obj is RestoreParameter) )
            {
                return false;
            }

            // Unboxes and defers to the typed overload so both Equals paths compare the same
            // field.
            return Equals((RestoreParameter)obj);
        }

        public bool Equals(RestoreParameter value)
        {
            if (!this.parameter.Equals(value.Parameter))
            {
                return false;
            }

            return true;
        }

        public static bool operator ==(RestoreParameter parameter1, RestoreParameter parameter2)
        {
            return parameter1.Equals(parameter2);
        }

        public static bool operator !=(RestoreParameter parameter1, RestoreParameter parameter2)
        {
            return !(parameter1 == parameter2);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [CLSCompliant(false)]
        public uint Parameter
        {
            get
            {
                return this.parameter;
            }
        }

        public bool Restores
        {
            get
            {
                RestoreParameterFields fields = (RestoreParameterFields)this.parameter;

                // Masks bit 0 only; for example 0x00000003 yields true while 0x00000002 yields
                // false, since all other bits are ignored.
                if ((fields & RestoreParameterFields.Restores) == RestoreParameterFields.Restores)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Private flag set in which only bit 0 is named.
        /// </summary>
        [FlagsAttribute()]
        enum RestoreParameterFields : uint
        {
            Restores = 0x00000001,
        }
    }
}
