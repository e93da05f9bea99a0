namespace Ellalin.Metrology.Can.Device.DualMotor
{
    /// <summary>
    /// The three discrete positions of a dual brush torque motor.
    /// </summary>
    public enum DualBrushPositions
    {
        NoTorque = 0,
        TorqueA = 1,
        TorqueB = 2
    }
}
