/*
 * Emergency error categories numbered consecutively from NoError at 0 to DeviceSpecific at 31.
 * General categories are followed by narrower ones, for example Voltage and then VoltageMains,
 * VoltageDevInside and VoltageOutput. These are ordinal values, not bit flags, so a value holds
 * exactly one category and they cannot be combined.
 */
namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Emergency error codes.
    /// </summary>
    public enum EmcyErrorCode
    {
        NoError = 0,
        GenericError = 1,
        Current = 2,
        CurrentDevInput = 3,
        CurrentDevInside = 4,
        CurrentDevOutput = 5,
        Voltage = 6,
        VoltageMains = 7,
        VoltageDevInside = 8,
        VoltageOutput = 9,
        Temperature = 10,
        TemperatureAmbient = 11,
        TemperatureDevice = 12,
        DeviceHardware = 13,
        DeviceSoftware = 14,
        DeviceSoftwareInternal = 15,
        DeviceSoftwareUser = 16,
        DeviceSoftwareDataSet = 17,
        AdditionalModules = 18,
        Monitoring = 19,
        Communication = 20,
        CanOverrun = 21,
        CanPassive = 22,
        LifeGuardHeartbeat = 23,
        BusOffRecover = 24,
        TransmitCobIdCollision = 25,
        ProtocolError = 26,
        PdoNotProcessedLength = 27,
        PdoLengthExceeded = 28,
        ExternalError = 29,
        AdditionalFunctions = 30,
        DeviceSpecific = 31,
    }
}
