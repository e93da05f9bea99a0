using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Provides data for Transmit PDO processors.
    /// </summary>
    public class DataProcessorEventArgs : EventArgs
    {
        /// <summary>
        /// The PDO's mapping for a portion of the PDO's data.
        /// </summary>
        private PdoVarObject pvObject;
        /// <summary>
        /// The PDO's data.
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Creates a new instance of this class with the specified data.
        /// </summary>
        /// <param name="pdoVar">The PDO mapping information for the Trasmit PDO
        /// for which a notification was received.
        /// </param>
        /// <param name="data">The raw PDO data.</param>
        public DataProcessorEventArgs(Configuration.PdoVarObject pdoVar, byte[] data)
        {
            if (pdoVar == null)
            {
                throw new ArgumentNullException("pdoVar");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.data = new byte[data.Length];
            data.CopyTo(this.data, 0);

            pvObject = pdoVar;
        }

        /// <summary>
        /// Gets the data sent with the Transmit PDO the event was received for.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return this.data;
            }
        }

        /// <summary>
        /// Provides access to the PDO's mapping for a portion of the PDO's data.
        /// </summary>
        public PdoVarObject Object
        {
            get
            {
                return this.pvObject;
            }
        }
    }
}
