#region Using Directives

using System;

using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.EllalinCan.Bridge;

#endregion

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Defines the behavior of a CAN Device.
    /// </summary>
    [CLSCompliant(false)]
    [DS301DeviceImplementor(typeof(VirtualDS301Device))]
    [DS301DeviceImplementor(typeof(EllalinCanDS301Device))]
    [DS301DeviceImplementor(typeof(MockDS301Device))]
    public interface IDS301Device
    {
        /// <summary>
        ///     Writes a SDO using the specified index and subIndex at the index values for the device.
        /// </summary>
        /// <param name="index">
        ///     Index of a unit having been assigned a specific purpose on the device.
        /// </param>
        /// <param name="subIndex">
        ///     An identifier used to denote a certain data value and its function.
        /// </param>
        /// <param name="buffer">Values to send.</param>
        [CLSCompliant(false)]
        void SdoWrite(ushort index, byte subIndex, byte[] buffer);

        /// <summary>Writes a SDO using the provided object.</summary>
        /// <param name="sdo">Service Data Object</param>
        void SdoWrite(Sdo sdo);

        [CLSCompliant(false)]
        Sdo SdoRead(ushort index, byte subIndex, int size);

        void SdoRead(Sdo sdo);

        Pdo GetPdo();

        void RequestPdo(Pdo pdo);

        void TransmitPdo(Pdo pdo);

        void RegisterPdo(Pdo pdo);

        void RegisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback);

        void UnregisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback);

        void RegisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback);

        void UnregisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback);

        IDS301CommunicationProfile CommunicationProfile { get; }

        IDS301ProgrammingProfile ProgrammingProfile { get; }

        ObjectDictionary Dictionary { get; }

        DeviceConfiguration Configuration { get; }

        bool IsConfigurationAllowed { get; set; }

        bool IsSleepModeSupported { get; set; }

        /// <summary>
        /// Gets the node ID.
        /// </summary>
        /// <value>The node ID.</value>
        byte NodeId { get; }

        /// <summary>
        ///     Gets the state.
        /// </summary>
        /// <value>The state.</value>
        NodeState NmtState { get; }
    }

    public interface IDS301ProgrammingProfile
    {
        bool IsProgrammingProfileFeatureSupported(ProgrammingProfileFeature feature);

        bool IsVerifyConfigurationSupported { get; }

        /// <summary>
        /// Sets the last configuration time of the connected CAN device.
        /// </summary>
        System.DateTime VerifyConfigurationDateTime { get; set; }
    }
}
