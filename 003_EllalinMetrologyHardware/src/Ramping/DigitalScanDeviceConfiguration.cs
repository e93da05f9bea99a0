/*
 * Holds the limits and options for digital scan devices, copied once from a
 * DigitalScanDeviceConfigurationSection and then exposed read-only. Nothing can change the values
 * after construction, so a caller that needs other settings builds a new instance from another
 * section.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    #region Using Directives

    using System;

    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Hardware.Ramping.Configuration;

    #endregion Using Directives
    /// <summary>
    /// This class contains the configuration that controls the behavior of the DigitalScanDevices.
    /// </summary>
    public class DigitalScanDeviceConfiguration 
    {
        #region Data Members

        // This value is stored as microns.
        private float maxScanLength;
        private float maxScanVelocity;
        
        // This value is used to specify which direction to move a stage to create a Ramp direction if it would automatically create a NegativeToPositive ramp.
        private RampDirection positiveSlopeRampDirection;

        private bool prevalidateRamps;
        #endregion Data Members

        #region Object & Object Factory Management

        /// <summary>
        /// This is the constructor for the <see cref="DigitalScanDeviceConfiguration"/> class.
        /// </summary>
        public DigitalScanDeviceConfiguration()
        {
        }

        /// <summary>
        /// Copies all four section values in one pass. A null section throws NullReferenceException
        /// at the first read. The parameterless constructor leaves both limits at zero,
        /// PreValidateRamps false and the direction at its enum default.
        /// </summary>
        public DigitalScanDeviceConfiguration( DigitalScanDeviceConfigurationSection section ) : this()
        {
            maxScanLength = section.MaxScanLength;
            maxScanVelocity = section.MaxScanVelocity;
            positiveSlopeRampDirection = section.PositiveSlopeRampDirection;
            prevalidateRamps = section.PreValidateRamps;
        } 
        #endregion Object & Object Factory Management

        #region Public Properties

        public float MaxScanLength { get { return maxScanLength; } }
        public float MaxScanVelocity {get { return maxScanVelocity; } }

        public RampDirection PositiveSlopeRampDirection { get { return positiveSlopeRampDirection; } }
        public bool PreValidateRamps { get { return prevalidateRamps; } }
        #endregion Public Properties

    }
}
