using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Event arguments for a VelocityDemandValueChanged event.
    /// </summary>
    public class VelocityDemandValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Backing field for VelocityDemandValue.
        /// </summary>
        private int velDemandValue;

        /// <summary>
        /// Initializes a new instance of the VelocityDemandValueChangedEventArgs class.
        /// </summary>
        /// <param name="velocity">Position velocity of device.</param>
        public VelocityDemandValueChangedEventArgs(int velocity)
        {
            velDemandValue = velocity;
        }

        /// <summary>
        /// Gets or sets new velocity demand value.
        /// </summary>
        public int VelocityDemandValue
        {
            get { return velDemandValue; }
            set { velDemandValue = value; }
        }
    }
}
