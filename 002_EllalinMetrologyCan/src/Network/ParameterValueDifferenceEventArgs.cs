using System;

namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Event data associated with a parameter value difference event.
    /// </summary>
    public class ParameterValueDifferenceEventArgs : EventArgs
    {
        private readonly Configuration.VarObject varObject;
        private readonly byte[] nodeValue;


        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterValueDifferenceEventArgs"/> class.
        /// </summary>
        /// <param name="varObject">A VarObject which contains both
        /// the desired and actual values to be compared. The actual value
        /// is stored in the VarObjects RawData property.</param>
        /// <param name="nodeValue">The values as reported by the CAN node.</param> 
        public ParameterValueDifferenceEventArgs(Configuration.VarObject varObject, byte[] nodeValue)
        {
            this.varObject = varObject;
            this.nodeValue = nodeValue;
        }

        /// <summary>
        /// A VarObject containing both the desired value, and the actual value
        /// as the CAN node reported.
        /// </summary>
        public Configuration.VarObject VarObject 
        {
            get { return this.varObject; }
        }

        /// <summary>
        /// Gets the actual values as the CAN node reported.
        /// </summary>
        /// <returns>Actual values as reported by the CAN node.</returns>
        public byte[] GetNodeValueBytes()
        {
            return this.nodeValue;
        }
    }
}
