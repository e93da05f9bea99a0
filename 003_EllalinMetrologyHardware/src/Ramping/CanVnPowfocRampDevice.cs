/*
 * Drives a CAN bridge ramp node, with its numbered ramp slots, as a scan ramp device. The
 * configuration constructor finds the node in a CanOpenNetwork taken from the device collection,
 * and keeps the ramp store and the device configuration. Callers set RampSpecification, and then
 * PrepareRamp gets the ramp from the store, picks a hardware slot and downloads the ramp into it.
 * WaitUntilReady polls until the node is idle, and Start runs the ramp. A RampInfoCollection
 * records which specification sits in which slot, so preparing a cached specification again skips
 * resending its buffer, and when the slots are full the oldest entry's slot is reused.
 * ToRampDeviceSection turns the current state back into a configuration section.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Utilities;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ramping
{
    /// <summary>
    /// Represent a single ramp device that uses a shared CanOpenNetwork to
    /// implement the IRampDevice interface.
    /// </summary>
    public class CanVnPowfocRampDevice : MarshalByRefHardwareDevice, IScanRampDevice
    {
        #region Constructors
        /// <summary>
        /// Initialize a new instance of the CanVnPowfocRampDevice class.
        /// </summary>
        public CanVnPowfocRampDevice()
        {
            // Starts with no cached ramps, so the first PrepareRamp of any specification downloads
            // its buffer; the empty strings mean ToRampDeviceSection writes empty ids rather than
            // null when no configuration was given.
            this.loadedRamps = new RampInfoCollection();
            this.canNetworkId = string.Empty;
            this.configDirectory = string.Empty;
        }

        /// <summary>
        /// Wraps an already resolved bridge node directly; the ramp store and ramp device
        /// configuration stay null on this path.
        /// </summary>
        public CanVnPowfocRampDevice(EllalinBridgeRampNode virtualNode)
            : this()
        {
            this.bridgeRampNode = virtualNode;
        }

        /// <summary>
        /// Initialize a new instance of the CanVnPowfocRampDevice class
        /// from the specified ramp device configuration section and can network.
        /// </summary>
        public CanVnPowfocRampDevice(
            RampDeviceSectionBase configSection,
            IRampStore rampStore,
            RampDeviceConfiguration rampDeviceConfig,
            HardwareDeviceCollection devices)
            : this()
        {
            // Arguments are checked in this order; the store must be a CanVnPowfocRampStore and
            // the section a CanVnPowfocRampDeviceSection, otherwise a RampingException is thrown.
            if (devices == null)
            {
                throw new ArgumentNullException("devices", "Device collection is a null reference.");
            }
            if (object.ReferenceEquals(configSection, null))
            {
                throw new ArgumentNullException("configSection", "Configuration section is a null reference.");
            }
            if (rampStore == null)
            {
                throw new ArgumentNullException("rampStore", "Ramp store is a null reference.");
            }
            if (!(rampStore is CanVnPowfocRampStore))
            {
                throw new RampingException("Invalid powfoc ramp store.");
            }
            CanVnPowfocRampDeviceSection powfocSection = configSection as CanVnPowfocRampDeviceSection;
            if (powfocSection == null)
            {
                throw new RampingException("Invalid powfoc ramp device configuration.");
            }

            this.SetIdString(configSection.DeviceId);            
            this.rampStore = rampStore;
            this.rampDeviceConfig = rampDeviceConfig;

            this.scanCal = powfocSection.ScanCal;
            this.configDirectory = powfocSection.ConfigDirectory;

            // Resolving the node also records the network id that ToRampDeviceSection writes back;
            // a null result means the network had no bridge ramp node at that node id.
            EllalinBridgeRampNode virtualNode = this.GetCanRampNode(powfocSection, devices);
            if (virtualNode == null)
            {
                throw new RampingException("Specified ellalin bridge ramp node is invalid or unavailable.");
            }
            this.bridgeRampNode = virtualNode;
        }
        #endregion

        #region Public / Protected Methods
        /// <summary>
        /// Initializes the ramp device.
        /// </summary>
        protected override void InitializeImplementation()
        {
            if (log.IsDebugEnabled)
            {
                string msgInit = string.Format(
                    "Initializing ramp device.");
                log.Debug(msgInit);
            }
            base.InitializeImplementation();
        }
        #endregion
        
        #region Exception Factory
        /// <summary>
        /// Builds the message that names the calling method, used by Start and Abort when no bridge
        /// node is attached.
        /// </summary>
        static InvalidOperationException NewNullVnInvalidOpException(string method)
        {
            string msg = string.Format(
                "[CanVnPowfocRampDevice.{0}] CAN virtual node is NullReferenceException", method);
            return new InvalidOperationException(msg);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Looks up the network by its configured id and throws ArgumentException if that entry is
        /// missing or is not a CanOpenNetwork. Of all nodes the network reports for the node id,
        /// the last one that is an EllalinBridgeRampNode is returned, and null comes back when none
        /// match.
        /// </summary>
        EllalinBridgeRampNode GetCanRampNode(
            CanVnPowfocRampDeviceSection rampSection,
            HardwareDeviceCollection devices)
        {
            string netId = rampSection.NetworkId;
            byte nodeId = rampSection.NodeId;

            CanOpenNetwork network = devices[netId] as CanOpenNetwork;
            if (object.ReferenceEquals(network, null))
            {
                throw new ArgumentException(
                    "Powfoc ramp device configuration contains invalid can network reference.");
            }
            this.canNetworkId = netId;
            CanNodeCollection nodes = network.GetCanNodes(nodeId);

            EllalinBridgeRampNode bridgeRampNode = null;
            foreach (Ellalin.Metrology.Can.DS301.CanNode node in nodes)
            {
                if (node is EllalinBridgeRampNode)
                {
                    bridgeRampNode = node as EllalinBridgeRampNode;
                }
            }
            return bridgeRampNode;
        }

        /// <summary>
        /// Sets the appropriate hardware ramp slot to the current ramp and downloads the ramp
        /// if it is not downloaded.
        /// </summary>
        void SetDeviceRamp()
        {
            // Fetches the ramp from the store on every call, even when its slot already holds it,
            // because the trigger frame and rate are rewritten each time.
            IRamp ramp = this.rampStore.GetRamp(this.powfocRampSpecification);

            bool isReplacing;
            bool isLoaded;
            int slot = this.CalculateRampSlot(this.powfocRampSpecification, out isReplacing, out isLoaded);
            // The buffer is sent only when the slot does not already hold this specification; the
            // trigger frame, the rate and the slot selection are always written.
            this.DownloadRamp(slot, ramp, !isLoaded);
            if (!isLoaded)
            {
                CanRampInfo canRampInfo = new CanRampInfo(ramp, this.powfocRampSpecification);
                canRampInfo.SetRampSlot(slot);
                // A reused slot overwrites its cache entry at slot - 1, so the list index stays
                // one below the slot number; otherwise the entry is appended.
                if (isReplacing)
                {
                    this.loadedRamps[slot - 1] = canRampInfo;
                }
                else
                {
                    this.loadedRamps.Add(canRampInfo);
                }
            }
        }

        /// <summary>
        /// Slots count from 1 while loadedRamps counts from 0, so each index is shifted by one. A
        /// cached specification keeps its slot with isLoaded set. An uncached one takes the first
        /// empty index, or, when that would pass NumberOfRampSlots, the oldest entry's slot with
        /// isReplacement set. Example: with 4 slots and FirstEmptyIndex 4, slot 5 exceeds 4, so
        /// IndexOfOldestItem + 1 is used instead.
        /// </summary>
        int CalculateRampSlot(
            IRampSpecification specification,
            out bool isReplacement,
            out bool isLoaded)
        {
            isLoaded = false;
            isReplacement = false;
            int slot;
            if (this.loadedRamps.Contains(specification))
            {
                slot = this.loadedRamps.IndexOf(specification) + 1;
                isLoaded = true;
            }
            else
            {
                slot = this.loadedRamps.FirstEmptyIndex + 1;
                if (slot > bridgeRampNode.NumberOfRampSlots)
                {
                    slot = this.loadedRamps.IndexOfOldestItem + 1;
                    isReplacement = true;
                }
            }
            return slot;
        }        

        /// <summary>
        /// Writes the slot's trigger frame and rate, and its sample buffer if requested; selecting
        /// the slot is the last step, after its parameters have been written.
        /// </summary>
        void DownloadRamp(int slot, IRamp ramp, bool setBuffer)
        {
            uint rampSlot = Convert.ToUInt32(slot);
            // The ramp is expected to be a CanVnPowfocScanRamp, since the trigger frame and the
            // sample buffer come from that type.
            CanVnPowfocScanRamp canRamp = ramp as CanVnPowfocScanRamp;
            this.bridgeRampNode.SetTriggerFrame(rampSlot, Convert.ToUInt32(canRamp.GetTriggerFrame()));
            // The sample clock frequency is multiplied by 1000 before it is sent as the rate, so
            // 2.5 becomes 2500.
            this.bridgeRampNode.SetRampRate(rampSlot, Convert.ToSingle(canRamp.SampleClockFrequency) * 1000f);
            if (setBuffer)
            {
                this.bridgeRampNode.SetRampBuffer(rampSlot, canRamp.GetRampData());
            }
            this.bridgeRampNode.SetSelectedRamp(rampSlot);        
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Asks the store again on each read instead of caching the ramp; returns null when no
        /// specification is set.
        /// </summary>
        public IRamp SelectedRamp
        {
            get
            {
                if (this.powfocRampSpecification != null)
                {
                    return this.rampStore.GetRamp(this.powfocRampSpecification);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The setter keeps only ScanRampSpecification values; any other specification type is
        /// stored as null, which then makes SelectedRamp return null.
        /// </summary>
        public IRampSpecification RampSpecification
        {
            get
            {
                return this.powfocRampSpecification;
            }
            set
            {
                this.powfocRampSpecification = value as ScanRampSpecification;
            }
        }

        /// <summary>
        /// Gets a value that represents the status of the
        /// device's last DownLoad.
        /// </summary>
        public bool IsRampPrepared
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a reference to the ramp store associated with the ramp device.
        /// </summary>
        public IRampStore RampStore 
        {
            get
            {
                return this.rampStore;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the powfoc device supports
        /// hardware trigger outputs.
        /// </summary>
        public bool SupportsHardwareTrigger
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a string that identifies this ramp device.
        /// </summary>
        public string Name
        {
            get
            {
                return "Powfoc";
            }
        }

        public RampDeviceConfiguration Configuration
        {
            get
            {
                return this.rampDeviceConfig;
            }
        }

        public RampDeviceType RampDeviceType
        {
            get
            {
                return RampDeviceType.Powfoc;
            }
        }

        public float DefaultRampOffset
        {
            get
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// Gets / sets the path to the device configuration file.
        /// </summary>
        public string ConfigurationFileName
        {
            get { return this.configFileName; }
            set { this.configFileName = value; }
        }
        #endregion

        #region IScanRampDevice implementation
        /// <summary>
        /// Prepares the ramp according to the most recent underlying ramp specification settings.
        /// </summary>
        public void PrepareRamp()
        {
            if (log.IsDebugEnabled)
            {
                string msg = string.Format(
                    "{0} PrepareRamp.",
                    this.bridgeRampNode.NodeId.ToString("X"));
                log.Debug(msg);
            }
            this.SetDeviceRamp();
        }

        /// <summary>
        /// Waits until the device is available to be activated or until
        /// the specified milli-second timeout expires
        /// </summary>
        /// <param name="timeout">The number milli-seconds to wait. Specify -1 to wait indefinitely</param>
        /// <returns>True if the ramp device is available to activate.</returns>
        public bool WaitUntilReady(int timeout)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("WaitUntilReady");
            }

            // Polls the node's RampState every 50 ms until it is Idle, and -1 never times out. The
            // check runs before each sleep, so with timeout 100 the state is read at 0, 50 and 100
            // ms and the loop ends after the third sleep at 150 ms, returning false if the node
            // was never idle; timeout 0 still gets one read.
            int sleepIntervalMs = 50;
            int totalTimeMs = 0;
            bool ready = false;
            do
            {
                if (this.bridgeRampNode.RampState == RampState.Idle)
                {
                    ready = true;
                    break;
                }

                Thread.Sleep(sleepIntervalMs);
                totalTimeMs += sleepIntervalMs;
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("WaitUntilReady - {0}ms.", totalTimeMs.ToString());
                }

            }
            while (timeout == -1 || totalTimeMs <= timeout);
            return ready;
        }

        /// <summary>
        /// Starts the ramp.
        /// </summary>
        public void Start()
        {
            if (log.IsDebugEnabled)
            {
                string msg = string.Format(
                    "{0} Start.",
                    this.bridgeRampNode.NodeId.ToString("X"));
                log.Debug(msg);
            }
            if (this.bridgeRampNode == null)
            {
                throw NewNullVnInvalidOpException("Start");
            }

            // Refuses to start unless the node reports Idle, so only an idle node receives
            // StartRamp.
            RampState state = this.bridgeRampNode.RampState;
            if (state != RampState.Idle)
            {
                throw new RampingException("Ramp not idle.");
            }
            // Sets LastUsed on the cached entry for the current specification, so Start expects
            // PrepareRamp to have cached that specification first.
            CanRampInfo canRampInfo = this.loadedRamps.GetRampInfoBySpecification(this.powfocRampSpecification) as CanRampInfo;
            canRampInfo.LastUsed = DateTime.Now;

            this.bridgeRampNode.StartRamp();
        }

        /// <summary>
        /// Performs any post processing needed by the ramp device (i.e. Unload ramps).
        /// </summary>
        public void PostProcess()
        {
        }

        /// <summary>
        /// Aborts an in progress ramp.
        /// </summary>
        public void Abort()
        {
            if (log.IsDebugEnabled)
            {
                string msg = string.Format("{0} Abort.", this.bridgeRampNode.NodeId.ToString("X"));
                log.Debug(msg);
            }
            if (this.bridgeRampNode == null) throw NewNullVnInvalidOpException("Abort");
            // Only states other than Idle and Return lead to AbortRamp; in those two states the
            // call does nothing.
            switch (this.bridgeRampNode.RampState)
            {
                case RampState.Idle:
                    break;
                case RampState.Return:
                    break;
                default:
                    this.bridgeRampNode.AbortRamp();
                    break;
            }
        }
        /// <summary>
        /// Performs any calibration that the ramp device provides.
        /// </summary>
        public void Calibrate()
        {
        }

        public void SetRampOffset(double offset)
        {
        }

        /// <summary>
        /// Clears only the local slot record and sends nothing to the node, so the next PrepareRamp
        /// of any specification resends its buffer.
        /// </summary>
        public void ClearRampCache()
        {
            this.loadedRamps.Clear();
        }
        #endregion
        
        /// <summary>
        /// Rebuilds a configuration section from the live device: the node id is set only when a
        /// node is attached, the network id is the one recorded by GetCanRampNode, the type name is
        /// CanVnPowfoc, and a new scan configuration is copied field by field from
        /// rampDeviceConfig. RampStore and rampDeviceConfig are dereferenced, so both must be set.
        /// </summary>
        public RampDeviceSectionBase ToRampDeviceSection()
        {
            CanVnPowfocRampDeviceSection rampSection = new CanVnPowfocRampDeviceSection();
            if (this.bridgeRampNode != null)
            {
                rampSection.NodeId = this.bridgeRampNode.NodeId;
            }
            rampSection.NetworkId = this.canNetworkId;
            rampSection.DeviceId = DeviceIdString;
            rampSection.ConfigDirectory = this.configDirectory;
            rampSection.RampDeviceType = "CanVnPowfoc";
            rampSection.ScanCal = this.ScanCal;
            rampSection.RampStore = RampStore.ToRampStoreSection();
            rampSection.RampDeviceConfiguration.ScanConfiguration = new ScanDeviceConfigurationSection();
            rampSection.RampDeviceConfiguration.ScanConfiguration.MaxScanLength = this.rampDeviceConfig.ScanningConfiguration.MaxScanLength;
            rampSection.RampDeviceConfiguration.ScanConfiguration.MaxScanVelocity = this.rampDeviceConfig.ScanningConfiguration.MaxScanVelocity;
            rampSection.RampDeviceConfiguration.ScanConfiguration.RampLengthSelectionType = this.rampDeviceConfig.ScanningConfiguration.LengthSelectionType;
            rampSection.RampDeviceConfiguration.ScanConfiguration.PositiveSlopeRampDirection = this.rampDeviceConfig.ScanningConfiguration.PositiveSlopeRampDirection;
            return rampSection;
        }

        /// <summary>
        /// Filled from the section's ScanCal by the configuration constructor and written back by
        /// ToRampDeviceSection.
        /// </summary>
        public double ScanCal
        {
            get
            {
                return this.scanCal;
            }
            set
            {
                this.scanCal = value;
            }
        }

        #region Private Fields
        static readonly ILog log = LogManager.GetLogger(typeof(CanVnPowfocRampDevice));
        /// <summary>
        /// Is null after the parameterless constructor; Start and Abort check it before acting on
        /// the node.
        /// </summary>
        private EllalinBridgeRampNode bridgeRampNode = null;
        private string canNetworkId;

        private string configDirectory;
        private double scanCal;

        /// <summary>
        /// Index i records the specification held in hardware slot i + 1.
        /// </summary>
        private RampInfoCollection loadedRamps;

        /// <summary>
        /// Set through RampSpecification; PrepareRamp, Start and SelectedRamp all act on it.
        /// </summary>
        private IRampSpecification powfocRampSpecification;
        private IRampStore rampStore;
        private RampDeviceConfiguration rampDeviceConfig;
        private string configFileName;
        #endregion
    }
}
namespace Ellalin.Metrology.Hardware.Ramping
{
    /// <summary>
    /// Declares only an empty constructor and holds no state.
    /// </summary>
    public class FtpsiDeviceConfiguration
    {
        public FtpsiDeviceConfiguration()
        {

        }
    }

}
