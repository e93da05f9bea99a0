namespace Ellalin.Metrology.Hardware.TemperatureSensor
{
    /// <summary>
    /// An analog sensor reading temperature.
    /// </summary>
    public interface ITemperatureSensor : IAnalogSensor
    {
    }
}
