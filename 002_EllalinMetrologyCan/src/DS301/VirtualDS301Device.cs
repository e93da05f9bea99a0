/*
 * Presents a device as IDS301Device by forwarding every object-dictionary read and write,
 * process-data call, emergency subscription and state query to an ICanInterface. The device itself
 * holds only its node id, configuration, two profile objects and two settings flags. One
 * constructor always builds its own VirtualCanInterface. The other takes a caller's interface, or
 * creates a VirtualCanInterface when given null, and registers the configuration as a virtual node
 * only when the interface is a VirtualCanInterface. Dispose releases the interface only when it is
 * a VirtualCanInterface.
 */
using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.Network.Virtual;

namespace Ellalin.Metrology.Can.DS301
{
    [DS301Device(DS301DeviceType.Virtual)]
    [CLSCompliant(false)]
    public class VirtualDS301Device : IDS301Device, IDisposable
    {
        #region Private constants

        private const uint SaveParameterSignature = 0x65766173; // "save"
        private const uint RestoreParameterSignature = 0x64616F6C; // "load"

        #endregion

        #region Fields

        /// <summary>
        /// Backs both Dictionary and Configuration, so both getters depend on a constructor that
        /// sets it.
        /// </summary>
        private readonly DeviceConfiguration deviceConfig;

        /// <summary>
        /// Gets the device's CAN address.
        /// </summary>
        private readonly byte node;

        /// <summary>
        /// Gets the communication profile.
        /// </summary>
        private readonly IDS301CommunicationProfile communicationProfile;

        /// <summary>
        /// Gets the programming profile.
        /// </summary>
        private readonly IDS301ProgrammingProfile programmingProfile;

        /// <summary>
        /// Indicates whether configuration from OD shall be verified via a heartbeat timeout or not.
        /// </summary>
        private bool verifyConfigurationByHeartbeat;

        /// <summary>
        /// Indicates whether configuration is allowed.
        /// </summary>
        private bool configurationAllowed;

        /// <summary>
        /// Every bus operation goes through this field; it is assigned once in the constructors and
        /// never replaced.
        /// </summary>
        private readonly ICanInterface canInterface;

        /// <summary>
        /// Indicates whether the instance has been disposed.
        /// </summary>
        private bool isDisposed;

        #endregion

        #region Constructors

        public VirtualDS301Device()
        {
            // Both parameterized constructors chain here, so every instance starts with
            // configuration allowed. This constructor alone leaves the interface, configuration
            // and profiles null, so the members that forward to them need one of the other
            // constructors.
            configurationAllowed = true;
        }

        public VirtualDS301Device(byte nodeId, DeviceConfiguration deviceConfig)
            : this()
        {
            this.deviceConfig = deviceConfig;
            this.node = nodeId;

            // Each profile is created and handed this device before the bus interface is assigned
            // below.
            var p = new VirtualDS301CommunicationProfile();
            p.Initialize(this);
            communicationProfile = p;

            var r = new VirtualDS301ProgrammingProfile();
            r.Initialize(this);
            programmingProfile = r;

            // As in the three-argument constructor, the configuration is registered as a virtual
            // node.
            VirtualCanInterface vCanInterface = new VirtualCanInterface();
            vCanInterface.AddVirtualNode(deviceConfig);
            this.canInterface = vCanInterface;
        }

        public VirtualDS301Device(byte nodeId, DeviceConfiguration deviceConfig, ICanInterface canInterface)
            : this()
        {
            this.deviceConfig = deviceConfig;
            this.node = nodeId;

            var p = new VirtualDS301CommunicationProfile();
            p.Initialize(this);
            this.communicationProfile = p;

            var r = new VirtualDS301ProgrammingProfile();
            r.Initialize(this);
            this.programmingProfile = r;

            // A null argument falls back to a new VirtualCanInterface, so canInterface is never
            // null after this constructor.
            this.canInterface = canInterface ?? new VirtualCanInterface();

            VirtualCanInterface vCanInterface = this.canInterface as VirtualCanInterface;
            if (vCanInterface != null)
            {
                // Only a VirtualCanInterface receives the configuration as a virtual node. Any
                // other interface is used as supplied.
                vCanInterface.AddVirtualNode(deviceConfig);
            }
        }

        #endregion

        #region IDS301Device members

        #region Methods

        /// <summary>
        /// Writes data to a child node's object dictionary.
        /// </summary>
        /// <param name="index">The index number of the object to write.</param>
        /// <param name="subIndex">The subindex number of the object to write.</param>
        /// <param name="buffer">A byte array containing the data to write.</param>
        /// <remarks>
        /// This method will return once the transfer is complete (may take a while thus!)
        /// </remarks>
        [CLSCompliant(false)]
        public void SdoWrite(ushort index, byte subIndex, byte[] buffer)
        {
            // The transfer is addressed to this device's own NodeId, whatever node the interface
            // would otherwise target.
            Sdo sdo = new Sdo(this.NodeId, index, subIndex, buffer);
            this.SdoWrite(sdo);
        }

        /// <summary>
        /// Writes data to a child node's object dictionary.
        /// </summary>
        /// <param name="sdo">An SDO containing the data to write.</param>
        /// <remarks>
        /// This method will return once the transfer is complete (may take a while thus!)
        /// </remarks>
        public void SdoWrite(Sdo sdo)
        {
            canInterface.SdoWrite(sdo);
        }

        /// <summary>
        /// Reads data from a child node's object dictionary.
        /// </summary>
        /// <param name="index">The index number of the object to read.</param>
        /// <param name="subIndex">The subindex number of the object to read.</param>
        /// <param name="size">The size of the subindex to read.</param>
        /// <returns>An SDO containing the read data.</returns>
        /// <remarks>
        /// This method will return once the transfer is complete (may take a while thus!)
        /// </remarks>
        public Sdo SdoRead(ushort index, byte subIndex, int size)
        {
            // The same Sdo instance given to the interface is returned, so the result holds
            // whatever the interface leaves in it.
            Sdo sdo = new Sdo(this.NodeId, index, subIndex, size);
            this.SdoRead(sdo);
            return sdo;
        }

        /// <summary>
        /// Reads data from a child node's object dictionary.
        /// </summary>
        /// <param name="sdo">An SDO containing the read data.</param>
        /// <remarks>
        /// This method will return once the transfer is complete (may take a while thus!)
        /// </remarks>
        public void SdoRead(Sdo sdo)
        {
            canInterface.SdoRead(sdo);
        }

        /// <summary>
        /// Creates a new PDO.
        /// </summary>
        public Pdo GetPdo()
        {
            return canInterface.GetPdo();
        }

        public void RequestPdo(Pdo pdo)
        {
            canInterface.RequestPdo(pdo);
        }

        public void TransmitPdo(Pdo pdo)
        {
            canInterface.TransmitPdo(pdo);
        }

        public void RegisterPdo(Pdo pdo)
        {
            canInterface.RegisterPdo(pdo);
        }

        /// <summary>
        /// Event based return, eventually used with RegisterPDO
        /// </summary>
        public void RegisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback)
        {
            // The handler is attached before the PDO is registered. UnregisterPdoEvent removes
            // only the handler and does not undo RegisterPdo.
            canInterface.RegisterPdoEvent(pdo, callback);
            canInterface.RegisterPdo(pdo);
        }

        public void UnregisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback)
        {
            canInterface.UnregisterPdoEvent(pdo, callback);
        }

        /// <summary>
        /// Registers an eventhandler as a listener for an incoming emergency notification of any
        /// node (nodeId == 0) or a specific node (nodeId != 0).
        /// </summary>
        /// <param name="nodeId">The specific node id (1..127)</param>
        public void RegisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback)
        {
            // The node id is passed through unchanged; this class does not check the range.
            canInterface.RegisterCanEmcyEvent(nodeId, callback);
        }

        public void UnregisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback)
        {
            canInterface.UnregisterCanEmcyEvent(nodeId, callback);
        }

        #endregion

        public IDS301CommunicationProfile CommunicationProfile
        {
            get { return communicationProfile; }
        }

        public IDS301ProgrammingProfile ProgrammingProfile
        {
            get { return programmingProfile; }
        }

        /// <summary>
        /// Gets the device object dictionary.
        /// </summary>
        public ObjectDictionary Dictionary
        {
            // Read from the configuration on each access, with no copy kept in this class.
            get { return deviceConfig.Dictionary; }
        }

        public DeviceConfiguration Configuration
        {
            get { return this.deviceConfig; }
        }

        public bool VerifyConfigurationByHeartbeat
        {
            get { return this.verifyConfigurationByHeartbeat; }
            // Only stored and returned here; this class never reads it otherwise.
            set { this.verifyConfigurationByHeartbeat = value; }
        }

        /// <summary>
        /// Gets or sets whether configuration is allowed.
        /// </summary>
        public bool IsConfigurationAllowed
        {
            get { return this.configurationAllowed; }
            set { this.configurationAllowed = value; }
        }

        /// <summary>
        /// Gets the device's CAN address.
        /// </summary>
        public byte NodeId
        {
            get { return node; }
        }

        public NodeState NmtState
        {
            // Asked of the interface on every access, with nothing cached, so the value follows
            // the interface's view of this node.
            get { return canInterface.GetNodeState(this.NodeId); }
        }

        /// <summary>
        /// Sleep mode is not supported by the virtual device; setting the value has no effect.
        /// </summary>
        public bool IsSleepModeSupported { get { return false; } set { } }


        #endregion

        #region IDisposable members

        /// <summary>
        /// Disposing resource
        /// </summary>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            if (!isDisposed)
            {
                if (disposeManagedResources)
                {
                    // Only a VirtualCanInterface is disposed, even one the caller supplied. Other
                    // ICanInterface implementations stay with the caller.
                    VirtualCanInterface vCanInterface = this.canInterface as VirtualCanInterface;
                    if (vCanInterface != null)
                    {
                        vCanInterface.Dispose();
                    }
                }
                // Set on both paths, so a finalizer run after an explicit Dispose, or a second
                // Dispose, does nothing.
                this.isDisposed = true;
            }
        }

        /// <summary>
        /// Dispose by finalizer or disposer
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~VirtualDS301Device()
        {
            Dispose(false);
        }

        #endregion
    }
}
