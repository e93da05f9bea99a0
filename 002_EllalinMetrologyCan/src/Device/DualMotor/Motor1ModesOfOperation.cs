namespace Ellalin.Metrology.Can.Device.DualMotor
{
    /// <summary>
    /// This enumeration contains all the motor1 positioning modes of operation supported by the dual
    /// motor chassis.
    /// </summary>
    public enum Motor1ModesOfOperation
    {
        /// <summary>Encoder array velocity</summary>
        Velocity = 0,

        /// <summary>Fractional motion using either a BLDC motor or bush motor</summary>
        Sync = 1,

        /// <summary>BLDC torque</summary>
        BrushlessTorque = 2,

        /// <summary>Brushed torque</summary>
        BrushTorque = 3,

        /// <summary>Encoder Array</summary>
        EncodedPosition = 4,
    }
}
