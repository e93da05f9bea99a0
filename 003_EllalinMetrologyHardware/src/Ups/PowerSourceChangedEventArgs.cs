#region usings
using System;
#endregion usings

namespace Ellalin.Metrology.Hardware.Ups
{
    /// <summary>
    /// Wrapps all the information from a UPS regarding its power source.
    /// </summary>
    public class PowerSourceChangedEventArgs : EventArgs
    {
        private PowerSource source;

        /// <summary>
        /// Creates all the information from a UPS regarding its power source.
        /// </summary>
        public PowerSourceChangedEventArgs(PowerSource source)
        {
            this.source = source;
        }

        /// <summary>
        /// The power source to this ups.
        /// </summary>
        public PowerSource Source
        {
            get { return source; }
        }
    }
}
