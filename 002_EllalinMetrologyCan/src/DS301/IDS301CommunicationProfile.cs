#region Using Directives

using System;

using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.EllalinCan.Bridge;

#endregion

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    ///     This is the block of objects for a CAN device that is required to implement compliance.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDS301CommunicationProfile
    {
        bool IsCommunicationProfileFeatureSupported(CommunicationProfileFeature feature);

        /// <summary>
        /// Gets a the type of device.
        /// </summary>
        /// <returns>Device description.</returns>
        DeviceType DeviceType { get; }

        /// <summary>
        /// Gets a the error register.
        /// </summary>
        /// <returns>A bit field describing locally occurring errors.</returns>
        EmcyErrorRegister ErrorRegister { get; }

        bool IsManufacturerStatusRegisterSupported { get; }

        /// <summary>
        /// Gets the manufacturer device status register.
        /// </summary>
        /// <returns>A manufacturer device status register.</returns>
        [CLSCompliant(false)]
        uint ManufacturerStatusRegister { get; }

        /// <summary>
        ///     The Pre-defined Error Field shows the errors which arose last
        ///     on the device and were signaled via the Emergency Object.
        ///     The most recent error is stored in sub-index 0. The oldest error is stored in the highest sub-index,
        ///     while all the rest are moved down by one sub-index. The number of sub-indexes is given by the user.
        ///     If this Object is read out at a sub-index above the number of stored errors, the response shows an
        ///     abort message with error code 0x0609 0011 , stating that no such
        ///     sub-index exists.
        /// </summary>
        void ClearPredefinedErrorField();

        bool IsPredefinedErrorFieldSupported { get; }

        /// <summary>
        ///     Gets the Pre-defined Error Field.
        /// </summary>
        /// <returns>The stored errors.</returns>
        [CLSCompliant(false)]
        uint[] GetPredefinedErrorField();

        bool IsCobIdSyncSupported { get; }

        /// <summary>
        ///     Gets the cob id sync data type.
        /// </summary>
        /// <value>The cob id sync.</value>
        [CLSCompliant(false)]
        uint CobIdSync { get; set; }

        bool IsCommunicationCyclePeriodSupported { get; }
        /// <summary>
        ///     Set and Read Communication Cycle Period.
        ///     This Object defines the cycle time for sending the SYNC message.
        ///     If the Object Dictionary does not support it, then this method throws.
        /// </summary>
        /// <returns>Launch time for sending a SYNC message</returns>
        [CLSCompliant(false)]
        uint CommunicationCyclePeriod { get; set; }

        bool IsSynchronousWindowLengthSupported { get; }

        /// <summary>
        ///     Set and Read Synchronous Window Length. The SYNC window length
        ///     time is given within this Object.
        ///     If the Object Dictionary does not support it, then this method throws.
        /// </summary>
        /// <returns>SYNC window time</returns>
        uint SynchronousWindowLength { get; set; }

        bool IsManufacturerDeviceNameSupported { get; }

        /// <summary>
        ///     Get Manufacturer Device Name
        ///     If the Object Dictionary does not support it then this method returns null.
        /// </summary>
        /// <returns>Manufactuer name</returns>
        string ManufacturerDeviceName { get; }

        bool IsManufacturerHardwareVersionSupported { get; }

        /// <summary>
        ///     Get Manufacturer Hardware Version.
        ///     If the device does not support it then this method returns null.
        /// </summary>
        /// <returns>Manufactuer hardware version</returns>
        string ManufacturerHardwareVersion { get; }

        bool IsManufacturerSoftwareVersionSupported { get; }

        /// <summary>
        /// Gets the manufacturer software version.
        /// </summary>
        /// <value>
        /// The manufacturer software version.
        /// </value>
        string ManufacturerSoftwareVersion { get; }

        bool IsGuardTimeSupported { get; }

        /// <summary>
        ///     Set and Read Guard Time.
        ///     The Guard Time (in ms) shows the guard time of the device.
        ///     If the Object Dictionary does not support is then a null is returned.
        /// </summary>
        /// <returns>Guard time</returns>
        [CLSCompliant(false)]
        ushort GuardTime { get; set; }

        bool IsLifetimeFactorSupported { get; }

        /// <summary>
        ///     Set and Read Lifetime Factor.
        ///     The Lifetime Factor shows the guard time integer multiplier.
        ///     The lifetime (the Node Life Time in ms) is calculated from the product of this factor with the Guard Time.
        ///     If the Object Dictionary does not support it then this throws.
        /// </summary>
        /// <returns>Life time factor</returns>
        byte LifetimeFactor { get; set; }

        bool IsStoreParametersSupported { get; }

        bool IsSaveParameterSupported(StoreParameterType type);

        bool IsSaveManParameterSupported(byte subIndex);

        /// <summary>
        ///	Writing the value save to all sub-indexes stores the parameters autonomously.
        ///	For the storage of all parameters, the Object Dictionary provides sub-index 1 for manufacturer-specific parameters,
        ///	sub-index 2 for standardized parameters,
        ///	and sub-indexes 3 -127 for the storage of device profile-specific and additional parameters.
        /// </summary>
        /// <param name="type">Type of parameter.</param>
        /// <returns>Parameter store status.</returns>
        StoreParameter GetSaveParameters(StoreParameterType type);

        StoreParameter GetSaveManParameters(byte subIndex);

        void StoreParameters(StoreParameterType type);

        void StoreManParameters(byte subIndex);

        bool IsRestoreDefaultParametersSupported { get; }

        bool IsRestoreParameterSupported(StoreParameterType type);

        bool IsRestoreManParameterSupported(byte subIndex);

        /// <summary>
        /// In contrast with Store Parameters, there
        /// are no sub-indexes for individual sets of parameters. All default parameters are restored together by
        /// writing a value save at sub-index=1.
        /// </summary>
        /// <param name="type"></param>
        /// <returns>every valid subIndex indicates which action is taken:
        /// 0 - the subIndex is not accepted to restore,
        /// 1 - the subIndex is restored with its default values.</returns>
        RestoreParameter GetRestoreParameters(StoreParameterType type);

        RestoreParameter GetRestoreManParameters(byte subIndex);

        void RestoreParameters(StoreParameterType type);

        void RestoreManParameters(byte subIndex);

        bool IsCobIdTimestampSupported { get; }

        /// <summary>
        /// Gets or sets the cob id timestamp.
        /// </summary>
        /// <value>The cob id timestamp.</value>
        [CLSCompliant(false)]
        uint CobIdTimestamp { get; set; }

        bool IsHighResolutionTimestampSupported { get; }

        /// <summary>
        /// Gets or sets the high resolution timestamp.
        /// </summary>
        /// <value>The high resolution timestamp.</value>
        [CLSCompliant(false)]
        uint HighResolutionTimestamp { get; set; }

        bool IsCobIdEmcySupported { get; }

        /// <summary>
        /// Gets or sets the cob id emcy.
        /// </summary>
        /// <value>The cob id emcy.</value>
        [CLSCompliant(false)]
        uint CobIdEmcy { get; set; }

        bool IsInhibitTimeEmcySupported { get; }

        /// <summary>
        /// Gets or sets the inhibit time emcy.
        /// </summary>
        /// <value>The inhibit time emcy.</value>
        ushort InhibitTimeEmcy { get; set; }

        bool IsProducerHeartbeatTimeSupported { get; }

        /// <summary>
        /// Gets or sets the producer heartbeat time.
        /// </summary>
        /// <value>The producer heartbeat time.</value>
        ushort ProducerHeartbeatTime { get; set; }

        bool IsIdentitySupported { get; }

        /// <summary>
        /// Gets the identity.
        /// </summary>
        /// <value>The identity.</value>
        IdentityObject Identity { get; }
    }
}
