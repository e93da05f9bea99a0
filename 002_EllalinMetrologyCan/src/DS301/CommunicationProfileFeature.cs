namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Communication profile features. This are implemented by classes that derive
    /// from IDS301CommunicationProfile.
    /// This enumeration is altered from the original DS 301 CiA standard and with custom features added.
    /// </summary>
    public enum CommunicationProfileFeature
    {
        None,

        // standard DS 301 CiA features
        DeviceType,
        ErrorRegister,
        ManufacturerStatusRegister,
        PredefinedErrorField,
        CobIdSync,
        CommunicationCyclePeriod,
        SynchronousWindowLength,
        ManufacturerDeviceName,
        ManufacturerHardwareVersion,
        ManufacturerSoftwareVersion,
        GuardTime,
        LifetimeFactor,
        StoreParameters,
        RestoreDefaultParameters,
        CobIdTime,
        HighResolutionTimestamp,
        CodIdEmergency,
        InhibitTimeEmergency,
        ConsumerHeartbeatTime,
        ProducerHeartbeatTime,
        IdentityObject,
    }
}
