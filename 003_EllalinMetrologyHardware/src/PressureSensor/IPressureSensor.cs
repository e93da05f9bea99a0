namespace Ellalin.Metrology.Hardware.PressureSensor
{
    /// <summary>
    /// An analog sensor reading pressure.
    /// </summary>
    public interface IPressureSensor : IAnalogSensor
    {
    }
}
