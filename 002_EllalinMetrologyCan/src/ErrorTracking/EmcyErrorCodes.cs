namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// DS301 emergency error codes reported by the IPS motor.
    /// </summary>
    public static class EmcyErrorCodes
    {
        public const uint ElectricalHardware12SupplyUnderVoltage = 0x3201;
        public const uint ElectricalHardware12SupplyOverVoltage = 0x3202;
        public const uint DeviceHardwareWatchDogExpired = 0x6010;
    }
}
