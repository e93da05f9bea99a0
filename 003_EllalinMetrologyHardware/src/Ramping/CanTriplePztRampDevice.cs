/*
 * Drives a CAN triple-PZT node as a phase-shift ramp device and keeps a cache of which ramp sits
 * in each numbered slot on the node. A caller sets RampSpecification, calls PrepareRamp to fetch
 * the ramp from the store and download it into a slot, waits with WaitUntilReady, then calls
 * Start; Abort stops a running ramp. Cache list index i describes device slot i+1, so the list and
 * the node's slots must stay in step. RampGain is a percentage applied at download time, so a
 * change to it reaches the node only at the next PrepareRamp.
 */
using System;
using System.Xml.Serialization;

using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ramping
{
	public class CanTriplePztRampDevice : MarshalByRefHardwareDevice, IPmiRampDevice
	{
		private static readonly ILog log = Ellalin.Metrology.Common.Logging.LogManager.GetLogger(typeof(CanTriplePztRampDevice));

		/// <summary>
		/// CAN node that receives every slot, gain and start command; the configuration constructor
		/// looks it up by node id, and the other constructor takes it directly.
		/// </summary>
		private TriplePzt triplePzt;
		/// <summary>
		/// Cache of downloaded ramps; the entry at index i describes device slot i+1, including the
		/// ramp data generation last sent to it.
		/// </summary>
		private RampInfoCollection loadedRamps;
        /// <summary>
        /// Ramp that the next PrepareRamp and Start act on; the parameterless constructor starts it
        /// as a default PmiRampSpecification.
        /// </summary>
        private IRampSpecification pztRampSpecification;
        private IRampStore rampStore;
        private RampDeviceConfiguration rampDeviceConfig;
        private string configFileName;
        /// <summary>
        /// Gain as a percentage of the node's maximum ramp gain; it stays zero until RampGain is
        /// set.
        /// </summary>
        private double pztGain;

        public CanTriplePztRampDevice()
        {
            loadedRamps = new RampInfoCollection();
            pztRampSpecification = new Hardware.Ramping.PmiRampSpecification();
        }

        /// <summary>
        /// Used when the node is already known; rampStore and the configuration are left unset.
        /// </summary>
        public CanTriplePztRampDevice(TriplePzt triplePzt)
            : this()
        {
            this.triplePzt = triplePzt;
        }

        /// <summary>
        /// Arguments are checked in order: null devices, section or store, or a store of the wrong
        /// type, raise argument exceptions; a wrong section type, an unknown network or a missing
        /// node raise RampingException.
        /// </summary>
        public CanTriplePztRampDevice(RampDeviceSectionBase configSection, IRampStore rampStore, RampDeviceConfiguration rampDeviceConfig, HardwareDeviceCollection devices)
            : this()
        {
            if (devices == null)
            {
                throw new ArgumentNullException("devices", "Device collection is a null reference.");
            }

            if (ReferenceEquals(configSection, null))
            {
                throw new ArgumentNullException("configSection", "Configuration section is a null reference.");
            }

            if (rampStore == null)
            {
                throw new ArgumentNullException("rampStore", "Ramp store is a null reference.");
            }

            if (!(rampStore is CanTriplePztRampStore))
            {
                throw new ArgumentException("Invalid triple pzt ramp store.");
            }

            CanTriplePztRampDeviceSection section = configSection as CanTriplePztRampDeviceSection;

            if (section == null)
            {
                throw new RampingException("Invalid triple pzt device configuration.");
            }

            SetIdString(configSection.DeviceId);

            this.rampStore = rampStore;
            this.rampDeviceConfig = rampDeviceConfig;

            string networkId = section.NetworkId;
            byte nodeId = section.NodeId;

            // The network id names an entry in the device collection; an entry that is not a
            // CanOpenNetwork yields null and fails just below.
            Ellalin.Metrology.Can.Network.CanOpenNetwork network = devices[networkId] as Ellalin.Metrology.Can.Network.CanOpenNetwork;

            if (ReferenceEquals(network, null))
            {
                throw new RampingException("Triple Pzt device configuration contains invalid reference to can network.");
            }

            Ellalin.Metrology.Can.DS301.CanNodeCollection nodes = network.GetCanNodes(nodeId);

            // Several nodes can share one node id; the first TriplePzt among them is used.
            foreach (Ellalin.Metrology.Can.DS301.CanNode node in nodes)
            {
                if (node is TriplePzt)
                {
                    triplePzt = node as TriplePzt;
                    break;
                }
            }

            if (triplePzt == null)
            {
                throw new RampingException("Triple Pzt ramp device contains invalid reference to Triple Pzt Can node.");
            }
        }

		#region Overrides of HardwareDevice
		protected override void InitializeImplementation()
		{
			if (log.IsDebugEnabled)
			{
				string msg = String.Format("Initializing ramp device.");
				log.Debug(msg);
			}
			base.InitializeImplementation();
		}
		#endregion

		#region Private Static Functions
		private static InvalidOperationException NewNullTriplePztInvalidOpException(string method)
		{
			string msg = String.Format("[CanVnPowfocRampDevice.{0}] CAN triple pzt node is NullReferenceException", method);
			return new InvalidOperationException(msg);
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Fetches the ramp for the current specification, picks a slot, downloads the ramp, then
		/// records which data generation now sits in that slot. Example with four slots: a new
		/// specification while the cache holds two entries goes to slot 3 and is added; the same
		/// specification again with an unchanged generation count reuses slot 3 and skips the
		/// buffer upload.
		/// </summary>
		private void SetDeviceRamp()
		{
            CanTriplePztRamp ramp = (CanTriplePztRamp)rampStore.GetRamp(pztRampSpecification);

            bool isLoaded;
            bool isReplacement;
            int slotNumber = CalculateRampSlot(pztRampSpecification, out isReplacement, out isLoaded);
            bool setBuffer = true;

            // The sample buffer upload is skipped only when the slot already holds this
            // specification and its data generation is unchanged; trigger frame, rate, gain and
            // slot selection are still rewritten.
            if (isLoaded)
            {
                CanRampInfo loadedRampInfo = (CanRampInfo)loadedRamps[slotNumber - 1];
                if (loadedRampInfo.RampDataGenerationDownloaded == ramp.RampDataGenerationCount)
                {
                    setBuffer = false;
                }
            }

            DownloadRamp(slotNumber, ramp, setBuffer);

            // A replaced slot overwrites its cache entry in place, which keeps list index and slot
            // number aligned; a fresh slot is appended to the cache.
            if (!isLoaded)
            {
                CanRampInfo info = new CanRampInfo(ramp, pztRampSpecification);
                info.SetRampSlot(slotNumber);
                if (isReplacement)
                {
                    loadedRamps[slotNumber - 1] = info;
                }
                else
                {
                    loadedRamps.Add(info);
                }
            }

            // Runs for both new and cached entries, so the next PrepareRamp can compare generation
            // counts.
            CanRampInfo rampInfo = (CanRampInfo)loadedRamps[slotNumber - 1];
            rampInfo.RampDataGenerationDownloaded = ramp.RampDataGenerationCount;
        }

        /// <summary>
        /// Returns a 1-based slot number. A cached specification keeps its slot and sets isLoaded;
        /// otherwise the first empty cache index is used, and if that exceeds the node's slot
        /// count, the oldest entry's slot is reused and isReplacement is set. Example: with 8 slots
        /// all filled, FirstEmptyIndex + 1 exceeds 8, so the oldest entry's slot is chosen.
        /// </summary>
        private int CalculateRampSlot(IRampSpecification specification, out bool isReplacement, out bool isLoaded)        
        {
            isLoaded = false;
            isReplacement = false;

            int slot;
            if (loadedRamps.Contains(specification))
            {
                slot = loadedRamps.IndexOf(specification) + 1;
                isLoaded = true;
            }
            else
            {
                slot = loadedRamps.FirstEmptyIndex + 1;
                if (slot > triplePzt.NumberOfRampSlots)
                {
                    slot = loadedRamps.IndexOfOldestItem + 1;
                    isReplacement = true;
                }
            }
            return slot;
        }

        /// <summary>
        /// Writes one slot: trigger frame, rate, per-axis gains, the sample buffer if requested,
        /// and then slot selection, in that order.
        /// </summary>
        private void DownloadRamp(int slot, IRamp ramp, bool setBuffer)
        {
            if (ramp == null)
            {
                throw new RampingException("Error downloading triple pzt ramp, ramp is a null reference.");
            }

            uint slotNumber = Convert.ToUInt32(slot);

            CanTriplePztRamp canRamp = ramp as CanTriplePztRamp;
            if (canRamp == null)
            {
                throw new RampingException("Error downloading triple pzt ramp, ramp is not compatible.");
            }

            // Example: RampGain 50 with a maximum gain of 4000 gives 2000; the cast truncates, so
            // 33.3 percent of 1000 gives 333.
            canRamp.RampGain = (int)((RampGain / 100.0) * triplePzt.GetMaximumRampGain());
            
            triplePzt.SetTriggerFrame(slotNumber, Convert.ToUInt32(canRamp.GetTriggerFrame()));
            // The ramp's sample clock frequency is multiplied by 1000 before it is sent, so 2.5
            // becomes 2500.
            triplePzt.SetRampRate(slotNumber, Convert.ToSingle(canRamp.SampleClockFrequency) * 1000);
            triplePzt.SetRampGain(slotNumber, canRamp.ScaledTripleGainA, canRamp.ScaledTripleGainB, canRamp.ScaledTripleGainC, true);
            if (setBuffer)
            {
                triplePzt.SetRampBuffer(slotNumber, canRamp.GetRampData());
            }
            triplePzt.SetSelectedRamp(slotNumber);

            // The node's SinPsi mode is written only when it disagrees with the ramp type; other
            // ramp types leave the mode unchanged.
            if (triplePzt.SinPsiEnabled)
            {
                if (canRamp.PmiRampType == PmiRampType.Pmi)
                {
                    triplePzt.SinPsiEnabled = false;
                    return;
                }
            }
            else
            {
                if (canRamp.PmiRampType == PmiRampType.SinPsi)
                {
                    triplePzt.SinPsiEnabled = true;
                }
            }
        }
		#endregion

		#region Implementation of IRampDevice
		public TriplePzt TriplePzt
		{
			get
			{
				return triplePzt;
			}
		}

        /// <summary>
        /// Asks the store on every read, so the result tracks the store's current ramp for the
        /// specification; it is null when no specification is set.
        /// </summary>
        public IRamp SelectedRamp
        {
            get
            {
                if (pztRampSpecification != null)
                {
                    return rampStore.GetRamp(pztRampSpecification);
                }
                return null;
            }
        }

        public IRampSpecification RampSpecification
        {
            get
            {
                return pztRampSpecification;
            }
            // Any value that is not a PmiRampSpecification, including null, is stored as null;
            // SinPsiRampSpecification is accepted because it derives from PmiRampSpecification.
            set
            {
                pztRampSpecification = value as PmiRampSpecification;
            }
        }
		/// <summary>
		/// Always false, so it never tells a caller that PrepareRamp can be skipped.
		/// </summary>
		public bool IsRampPrepared
		{
			get { return false; }
		}

		public IRampStore RampStore
		{
			get
			{
                return rampStore;
			}
		}

		public bool SupportsHardwareTrigger
		{
			get { return true; }
        }

        public string Name
        {
            get
            {
                return "Triple PZT";
            }
        }

        public RampDeviceConfiguration Configuration
        {
            get { return rampDeviceConfig; }
        }

        public RampDeviceType RampDeviceType
        {
            get
            {
                return RampDeviceType.Pzt;
            }
        }

		public float DefaultRampOffset
		{
			get
			{
                return 0;
			}
		}

        public string ConfigurationFileName
        {
            get
            {
                return configFileName;
            }
            set
            {
                configFileName = value;
            }
        }

		/// <summary>
		/// Downloads the current specification's ramp; it must come before Start, which looks that
		/// specification up in the cache this call fills.
		/// </summary>
		public void PrepareRamp()
		{
			if (log.IsDebugEnabled)
			{
				string msg = String.Format("{0} PrepareRamp.", triplePzt.NodeId.ToString("X"));
				log.Debug(msg);
			}
            SetDeviceRamp();
		}

		/// <summary>
		/// Polls the node every 25 ms until its ramp state is Idle; a timeout of -1 waits without
		/// limit. The limit is tested after each sleep, so with a timeout of 50 the state is read
		/// at about 0, 25 and 50 ms, and false is returned after 75 ms of sleeping.
		/// </summary>
		public bool WaitUntilReady(int timeout)
		{
			if (log.IsDebugEnabled)
			{
				log.Debug("WaitUntilReady");
			}
			const int PollingDelay = 25;

			int totalDelay = 0;
			bool ready = false;
			do
			{
				if (triplePzt.RampState == RampState.Idle)
				{
					ready = true;
					break;
				}
				System.Threading.Thread.Sleep(PollingDelay);
				totalDelay += PollingDelay;
				if (log.IsDebugEnabled)
					log.DebugFormat("WaitUntilReady - {0}ms.", totalDelay.ToString());
			}
			while (timeout == -1 || totalDelay <= timeout);

			return ready;
		}

		/// <summary>
		/// Refuses to start unless the node is Idle, stamps the cache entry's LastUsed with the
		/// current time, then starts the ramp.
		/// </summary>
		public void Start()
		{
			if (log.IsDebugEnabled)
			{
				string msg = String.Format("{0} Start.", triplePzt.NodeId.ToString("X"));
				log.Debug(msg);
			}
			if (triplePzt == null)
			{
				throw NewNullTriplePztInvalidOpException("Start");
			}
			RampState rampState = triplePzt.RampState;

			if (rampState != RampState.Idle)
			{
				throw new RampingException("Ramp not idle.");
			}
            // The entry is present when PrepareRamp ran for this same specification.
            CanRampInfo rampInfo = loadedRamps.GetRampInfoBySpecification(pztRampSpecification) as CanRampInfo;
            rampInfo.LastUsed = DateTime.Now;
			triplePzt.StartRamp();
		}

		public void PostProcess()
		{
		}

		/// <summary>
		/// Nodes in the Idle or Error state are left untouched; any other state sends an abort.
		/// </summary>
		public void Abort()
		{
			if (log.IsDebugEnabled)
			{
				string msg = String.Format("{0} Abort.", triplePzt.NodeId.ToString("X"));
				log.Debug(msg);
			}
			if (triplePzt == null)
			{
				throw NewNullTriplePztInvalidOpException("Abort");
			}
			RampState rampState = triplePzt.RampState;

			switch (rampState)
			{
				case RampState.Idle:
				case RampState.Abort:
					return; //ramp is idle or error
				default:
					break;
            }
            triplePzt.AbortRamp();

		}

		public void Calibrate()
		{
			//do nothing
		}

		public void SetRampOffset(double offset)
		{
			//do nothing
        }
        
        /// <summary>
        /// Clears only the cache and leaves the node's slot contents in place; the next PrepareRamp
        /// treats every specification as new and always uploads the buffer.
        /// </summary>
        public void ClearRampCache()
        {
            //Clear all internal loaded cache information.
            this.loadedRamps.Clear();
        }

        #endregion

        #region Implementation of IDataExchange
        /// <summary>
        /// Builds a new section that holds only its default values.
        /// </summary>
        public Configuration.RampDeviceSectionBase ToRampDeviceSection()
        {
            CanTriplePztRampDeviceSection section = new CanTriplePztRampDeviceSection();
            return section;
        }

        #endregion

        #region IPmiRampDevice Members

        /// <summary>
        /// Percentage read by DownloadRamp; a new value applies to the node only at the next
        /// PrepareRamp.
        /// </summary>
        public double RampGain
        {
            get
            {
                return pztGain;
            }
            set
            {
                pztGain = value;
            }
        }

        #endregion
    }
}
