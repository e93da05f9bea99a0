namespace Ellalin.Metrology.Can.Device.DualMotor
{
    /// <summary>
    /// This enumeration contains all motor2 modes of operation supported by the dual motor chassis.
    /// </summary>
    public enum Motor2ModesOfOperation
    {
        /// <summary>Large Lateral Change</summary>
        Llc = 0,

        /// <summary>Stepper motor positioning mode</summary>
        StepperPosition = 1,

        /// <summary>Stepper motor velocity mode</summary>
        StepperVelocity = 2,

        /// <summary>Dual brush torque mode</summary>
        DualBrushTorque = 3,

        /// <summary>Encoder array posotioning mode</summary>
        EncodedPosition = 4,
    }
}
