namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// The different types of parameters supported by DS 301 class CAN Devices.
    /// </summary>
    public enum StoreParameterType
    {
        Invalid = 0,
        All,
        Communication,
        Application
    }
}
