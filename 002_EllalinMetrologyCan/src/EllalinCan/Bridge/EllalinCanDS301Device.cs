namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    using System;
    using Configuration;
    using DS301;

    /// <summary>
    /// Provides DS301 commands to a device on a CAN bus.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <para>
    /// EllalinCanDS301Device must use the Ellalin Can Bridge as the CAN interface.
    /// </para>
    /// This class contains the communication and programming profiles that access to devices protocol features.
    /// Communication profiles include SDOs and PDOs. Programming profile includes NMT commands.
    /// </para>
    /// Use EllalinCanDS301CommunicationProfile to access device's SDOs and PDOs.
    /// Ellalin.Metrology.Can.EllalinCan.Bridge.EllalinCanDS301Device object is intended to be created 
    /// once for each physical device on the CAN device.  The instance is also known as the Master.
    /// </remarks>
    [DS301Device(DS301DeviceType.EllalinCan)]
    public class EllalinCanDS301Device : IDS301Device
    {
        // Device: Node infomation and settings
        readonly Byte deviceNodeId;           
        readonly DeviceConfiguration deviceConfiguration;
        readonly IDS301CommunicationProfile communicationProfile;
        readonly IDS301ProgrammingProfile programmingProfile;

        // Device: Configuration validation
        bool verifyConfigurationByHeartbeat;
        bool configurationAllowed;

        bool sleepModeSupported;

        // CAN Bridge instance.
        readonly EllalinCanBridge bridge;

        /// <summary>
        /// Instantiate a CAN device object that uses EllalinCanBridge as its CAN interface.
        /// </summary>
        /// <param name="nodeId">The device's node ID as defined in the DCF file and set in the hardware.</param>
        /// <param name="deviceConfiguration">Device configuration contains CANopenParameters and PDO mappings. </param>
        /// <param name="canInterface">Must be a EllalinCanBridge implementation.</param>
        public EllalinCanDS301Device(Byte nodeId, DeviceConfiguration deviceConfiguration, Network.ICanInterface canInterface)
        {
            if (deviceConfiguration == null)
                throw new ArgumentNullException("deviceConfiguration", "[EllalinCanDS301Device.ctor] DeviceConfiguration is null");
            if (nodeId == 0 || nodeId > 127)
                throw new ArgumentOutOfRangeException("nodeId", nodeId, "Node ID is not within allowable range.");

            if (!(canInterface is EllalinCanBridge))
                throw new ArgumentException("Ellalin DS301 device requires a Ellalin Can Bridge CAN interface.");

            bridge = EllalinCanBridge.Instance;

            deviceNodeId = nodeId;
            this.deviceConfiguration = deviceConfiguration;

            configurationAllowed = true;

            var communicationProfile = new EllalinCanDS301CommunicationProfile();
            communicationProfile.Initialize(this);
            this.communicationProfile = communicationProfile;

            var programmingProfile = new EllalinCanDS301ProgrammingProfile();
            programmingProfile.Initialize(this);
            this.programmingProfile = programmingProfile;
        }

        public EllalinCanBridge Bridge { get { return bridge; } }

        // SDO

        [CLSCompliant(false)]
        public void SdoWrite(UInt16 index, Byte subIndex, Byte[] buffer)
        {
            var sdo = new Sdo(NodeId, index, subIndex, buffer);
            this.SdoWrite(sdo);
        }

        public void SdoWrite(Sdo sdo)
        {
            try
            {
                Bridge.SdoWrite(sdo);
            }
            catch (EllalinCanOpenSdoException ex)
            {
                SdoResult result = new SdoResult(ex.SdoResult.Size, ex.SdoResult.AbortCode);
                string message = string.Format("{0}\r\nSize: {1}, ResultCode: {2}, AbortCode: {3}", ex.Message, ex.SdoResult.Size, ex.SdoResult.ResultCode, ex.SdoResult.AbortCode);
                throw new SdoException(message, result, ex);
            }
        }

        /// <summary>
        /// Read hardware value that is defined by index and subIndex over CAN.
        /// </summary>
        /// <param name="index">Index as defined in DCF file.</param>
        /// <param name="subIndex">SubIndex as defined in DCF file.</param>
        /// <param name="size">Size in bytes of the buffer, not the hardware value.  Size of the buffer must be large enough to
        /// contain the value as defined in DCF file.
        /// <example>
        /// If the DCF file defines a value as an Int16 ( a 2 byte value) the size should be 2, but a larger value, like 6, 
        /// may be used as long as the hardware does not send back more than 2 bytes.
        /// </example>
        /// </param>
        /// <returns>Returns actual Sdo object sent from the hardware</returns>
        [CLSCompliant(false)]
        public Sdo SdoRead(UInt16 index, Byte subIndex, Int32 size)
        {
            var sdo = new Sdo(NodeId, index, subIndex, size);

            try
            {
                Bridge.SdoRead(sdo);
            }
            catch (EllalinCanOpenSdoException ex)
            {
                SdoResult result = new SdoResult(ex.SdoResult.Size, ex.SdoResult.AbortCode);
                string message = string.Format("{0}\r\nSize: {1}, ResultCode: {2}, AbortCode: {3}", ex.Message, ex.SdoResult.Size, ex.SdoResult.ResultCode, ex.SdoResult.AbortCode);
                throw new SdoException(message, result, ex);
            }
            catch (EllalinCanOpenException ex)
            {
                SdoResult result = new SdoResult(size, SdoAbortCode.None);
                string message = string.Format("{0}\r\nSize: {1}, AbortCode: {2}, APICode: {3}", ex.Message, size, result.AbortCode, ex.ReturnValue);
                throw new SdoException(message, result, ex);
            }

            return sdo;
        }

        public void SdoRead(Sdo sdo)
        {
            try
            {
                Bridge.SdoRead(sdo);
            }
            catch (EllalinCanOpenSdoException ex)
            {
                SdoResult result = new SdoResult(ex.SdoResult.Size, ex.SdoResult.AbortCode);
                string message = string.Format("{0}\r\nSize: {1}, ResultCode: {2}, AbortCode: {3}", ex.Message, ex.SdoResult.Size, ex.SdoResult.ResultCode, ex.SdoResult.AbortCode);
                throw new SdoException(message, result, ex);
            }
        }        

        // PDO

        public Pdo GetPdo()
        {
            return Bridge.GetPdo();
        }

        public void RegisterPdo(Pdo pdo)
        {
            Bridge.RegisterPdo(pdo);
        }

        public void TransmitPdo(Pdo pdo)
        {
            try
            {
                Bridge.TransmitPdo(pdo);
            }
            catch (EllalinCanOpenException ex)
            {
                throw new PdoException("Error transmitting PDO.", ex);
            }
        }

        public void RequestPdo(Pdo pdo)
        {
            Bridge.RequestPdo(pdo);
        }

        public void RegisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback)
        {
            Bridge.RegisterPdoEvent(pdo, callback);
            Bridge.RegisterPdo(pdo);
        }

        public void UnregisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback)
        {
            Bridge.UnregisterPdoEvent(pdo, callback);
        }
                
        public void RegisterCanEmcyEvent(Byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback)
        {
            Bridge.RegisterCanEmcyEvent(nodeId, callback);
        }

        public void UnregisterCanEmcyEvent(Byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback)
        {
            Bridge.UnregisterCanEmcyEvent(nodeId, callback);
        }


        [CLSCompliant(false)]
        public IDS301CommunicationProfile CommunicationProfile { get { return communicationProfile; } }
        public IDS301ProgrammingProfile ProgrammingProfile { get { return programmingProfile; } }        
        
        
        public ObjectDictionary Dictionary { get { return deviceConfiguration.Dictionary; } }
        public DeviceConfiguration Configuration { get { return deviceConfiguration; } }

        public Boolean VerifyConfigurationByHeartbeat
        {
            get { return verifyConfigurationByHeartbeat; }
            set { verifyConfigurationByHeartbeat = value; }
        }
        public Boolean IsConfigurationAllowed
        {
            get { return configurationAllowed; }
            set { configurationAllowed = value; }
        }

        
        public Byte NodeId
        {
            get { return deviceNodeId; }
        }

        /// <summary>
        /// Returns the current device node state that was sent 
        /// in the last heartbeat message from this node.
        /// </summary>
        public NodeState NmtState { get { return Bridge.GetNodeState(NodeId); } }

        /// <summary>
        /// flag for the support of sleep mode
        /// </summary>
        public Boolean IsSleepModeSupported
        {
            get { return sleepModeSupported; }
            set { sleepModeSupported = value; }
        }
    }
}
