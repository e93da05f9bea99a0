namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// Manufacturer-specific emergency error codes of the objective turret.
    /// </summary>
    public enum EmergencyErrorCode : uint
    {
        OverCurrentError = 0x2391,
        StallingError = 0xFF91
    }
}
