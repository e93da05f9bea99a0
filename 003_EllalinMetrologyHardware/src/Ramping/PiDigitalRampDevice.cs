/*
 * Drives a digital scan ramp node that sits behind a CAN bridge. The node is found in a CAN
 * network taken from the device collection, and each ramp is looked up in a PiDigitalRampStore
 * using the current specification. PrepareRamp and Calibrate send the chosen ramp's slot number to
 * the node. WaitUntilReady polls the node until it reports completion, Start may validate the
 * selected ramp before starting it, and Abort stops a ramp that is still running. SetRampOffset
 * and the DDL part of Calibrate act only on SinPsi ramps, and ToRampDeviceSection writes the
 * device state back into a configuration section.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.EllalinCan;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Can.EllalinCan.Bridge.XPermConstants;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;

using Ellalin.Metrology.Hardware.Ramping;
using Ellalin.Metrology.Hardware.Ramping.Configuration;

using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ramping
{
    /// <summary>
    /// The shared state is the node, the selected specification and the prevalidateRamps flag.
    /// Every ramp lookup depends on a specification having been set through RampSpecification or
    /// SetScanRamp.
    /// </summary>
    public class PiDigitalRampDevice : MarshalByRefHardwareDevice, IScanRampDevice
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(PiDigitalRampDevice));

        /// <summary>
        /// Every hardware call goes through this node. It stays null after the parameterless
        /// constructor, and only Start and Abort check it, turning null into an
        /// InvalidOperationException.
        /// </summary>
        EllalinBridgeDigitalRampNode digitalRampNode;
        /// <summary>
        /// Holds the current selection and is assigned only in SetScanRamp. The RampSpecification
        /// setter passes values through an as-cast, so a specification that is not a
        /// ScanRampSpecification clears it to null.
        /// </summary>
        IRampSpecification digitalRampSpecification;
        PiDigitalRampStore rampStore;
        RampDeviceConfiguration rampDeviceConfig;
        private string canNetworkId;
        private string configDirectory;
        private double scanCal;
        /// <summary>
        /// Copied from the configuration in GetCanRampNode. When it is true,
        /// InitializeImplementation validates all ramps up front; when it is false, Start validates
        /// only the selected ramp on demand. Both paths also need the node to support amplitude and
        /// velocity queries.
        /// </summary>
        private bool prevalidateRamps;
        private string configFileName;

        #region Constructors

        /// <summary>
        /// Starts the network id and config directory as empty strings, so ToRampDeviceSection
        /// writes empty strings rather than null for a device that was never configured.
        /// </summary>
        public PiDigitalRampDevice()
        {
            canNetworkId = String.Empty;
            configDirectory = String.Empty;
        }

        /// <summary>
        /// Only the node is set here. The ramp store, the ramp device configuration and the scan
        /// calibration keep their defaults, so members that use them cannot rely on this
        /// constructor alone.
        /// </summary>
        public PiDigitalRampDevice(EllalinBridgeDigitalRampNode virtualNode)
            : this()
        {
            this.digitalRampNode  = virtualNode;
        }

        /// <summary>
        /// Checks the arguments in order: devices, then the section, then the store, then the store
        /// type, then the section type. A wrong store type raises ArgumentException, while a wrong
        /// section type raises RampingException.
        /// </summary>
        public PiDigitalRampDevice(RampDeviceSectionBase configSection, IRampStore rampStore, RampDeviceConfiguration rampDeviceConfig, HardwareDeviceCollection devices)
            : this()
        {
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

            // The concrete store type is required because InitializeImplementation calls
            // ValidateAllRamps on it.
            PiDigitalRampStore store = rampStore as PiDigitalRampStore;
            if (store == null)
            {
                throw new ArgumentException("Ramp store is not a PiDigitalRampStore.", "rampStore");
            }

            PiDigitalRampDeviceSection digitalRampDeviceConfig = configSection as PiDigitalRampDeviceSection;
            if (digitalRampDeviceConfig == null)
            {
                throw new RampingException("Invalid Pi Digital ramp device configuration.");
            }

            SetIdString(configSection.DeviceId);
            this.rampStore = store;
            this.rampDeviceConfig = rampDeviceConfig;

            scanCal = digitalRampDeviceConfig.ScanCal;
            configDirectory = digitalRampDeviceConfig.ConfigDirectory;

            // Apart from returning the node, this call also sets prevalidateRamps and
            // canNetworkId. It throws ArgumentException when the network id does not resolve to a
            // CanOpenNetwork, and returns null when no bridge digital ramp node has the configured
            // id.
            EllalinBridgeDigitalRampNode virtualNode = GetCanRampNode(digitalRampDeviceConfig, devices);
            if (virtualNode == null)
            {
                throw new RampingException("Specified ellalin bridge ramp node is invalid or unavailable.");
            }

            this.digitalRampNode = virtualNode;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// A validation failure propagates before base initialization runs.
        /// </summary>
        protected override void InitializeImplementation()
        {
            if (digitalRampNode.CanQueryAmplitudeAndVelocity && prevalidateRamps)
            {
                rampStore.ValidateAllRamps(digitalRampNode);
            }
            base.InitializeImplementation();
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Builds the exception that Start and Abort throw, putting the calling method's name in
        /// the message.
        /// </summary>
        static InvalidOperationException NewNullVnInvalidOpException(string method)
        {
            return new InvalidOperationException( string.Format("[PiDigitalRampDevice.{0}] CAN virtual node is NullReferenceException", method) );
        }

        /// <summary>
        /// The device collection is indexed by network id, and the as-cast gives null both for a
        /// missing entry and for a device that is not a CanOpenNetwork.
        /// </summary>
        EllalinBridgeDigitalRampNode GetCanRampNode(PiDigitalRampDeviceSection rampSection, HardwareDeviceCollection devices)
        {
            Debug.Assert(rampSection != null);
            Debug.Assert(devices != null);

            string networkId = rampSection.NetworkId;
            byte   nodeId = rampSection.NodeId;

            prevalidateRamps = rampSection.RampDeviceConfiguration.DigitalScanConfiguration.PreValidateRamps;
            
            CanOpenNetwork collection = devices[networkId] as CanOpenNetwork;
            if (object.ReferenceEquals(collection, null))
            {
                throw new ArgumentException("Powfoc ramp device configuration contains invalid can network reference.");
            }

            canNetworkId = networkId;
            CanNodeCollection nodes = collection.GetCanNodes(nodeId);
            EllalinBridgeDigitalRampNode rampNode = null;
            // If several nodes under this id are EllalinBridgeDigitalRampNode instances, the last
            // one found wins.
            foreach (CanNode node in nodes)
            {
                if (node is EllalinBridgeDigitalRampNode)
                {
                    rampNode = node as EllalinBridgeDigitalRampNode;
                }
            }

            return rampNode;
        }

        /// <summary>
        /// Resolves the current specification to a ramp and requires it to be a PiDigitalScanRamp;
        /// only its slot number goes to the node.
        /// </summary>
        void SetDeviceRamp()
        {
            IRamp ramp = rampStore.GetRamp(digitalRampSpecification);
            PiDigitalScanRamp piDigitalScanRamp = ramp as PiDigitalScanRamp;
            if (piDigitalScanRamp == null)
            {
                throw new RampingException("Invalid Pi Digital ramp.");
            }

            digitalRampNode.SetSelectedRampSlot(piDigitalScanRamp.SlotNum);
        }

        #endregion
        #region IRampDevice Members
        /// <summary>
        /// Returns null while no specification is set; otherwise it returns whatever the store
        /// gives for the current specification.
        /// </summary>
        public IRamp SelectedRamp
        {
            get
            {
                IRamp result = null;

                if (!object.Equals(null, digitalRampSpecification))
                {
                    result = rampStore.GetRamp(digitalRampSpecification);
                }

                return result;
            }
        }

        public IRampSpecification RampSpecification
        {
            get
            {
                return digitalRampSpecification;
            }

            set
            {
                SetScanRamp(value as ScanRampSpecification);
            }
        }

        /// <summary>
        /// True only when the node reports DDL data for the selected slot and also reports that
        /// ramp initialization or the run has completed.
        /// </summary>
        public bool IsRampPrepared
        {
            get
            {
                return digitalRampNode.SelectedRampHasDdlData() &&
                       digitalRampNode.RampInitializationOrRunComplete();
            }
        }

        public IRampStore RampStore
        {
            get { return rampStore; }
        }

        public bool SupportsHardwareTrigger
        {
            get { return true; }
        }

        #region IHardwareDevice Members

        public string Name
        {
            get { return "PIDigitalScanner"; }
        }

        #endregion
        #region IRampDevice Members

        public RampDeviceConfiguration Configuration
        {
            get
            {
                return rampDeviceConfig;
            }
        }

        public RampDeviceType RampDeviceType { get { return RampDeviceType.PiDigital; } }

        /// <summary>
        /// Half of the configured maximum scan length, for example 100 gives 50. Falls back to 0
        /// when either configuration object is missing.
        /// </summary>
        public float DefaultRampOffset
        {
            get
            {
                float result = 0.0f;

                if ((this.Configuration != null) &&
                    (this.Configuration.ScanningConfiguration != null))
                {
                    result = (float)(this.Configuration.ScanningConfiguration.MaxScanLength / 2);
                }

                return result;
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

        #region IRampDevice Members
        public void PrepareRamp()
        {
            SetDeviceRamp();

            if (log.IsDebugEnabled)
            {
                log.Debug("PrepareRamp");
            }
        }

        /// <summary>
        /// Polls the node every 50 ms, and a timeout of -1 waits forever. The node is always
        /// checked at least once. With a timeout of 100, checks happen at 0, 50 and 100 ms; the
        /// sleep then reaches 150, which exceeds the timeout, and the method returns false.
        /// </summary>
        public bool WaitUntilReady(int timeout)
        {
            if (log.IsTraceEnabled)
            {
                log.Trace("Start PI digital ramp device WaitUntilReady.");
            }

            const int waitTimeSegmentSize = 50;

            int timeWaited = 0;
            bool ready = false;
            do
            {                
                if (digitalRampNode.RampInitializationOrRunComplete())
                {
                    ready = true;
                    break;
                }

                System.Threading.Thread.Sleep(waitTimeSegmentSize);
                timeWaited += waitTimeSegmentSize;

            } while (timeout == -1 || timeWaited <= timeout);

           
            if (log.IsTraceEnabled)
            {
              log.TraceFormat("Completed PI digital ramp device WaitUntilReady({0}) in {1} ms.", ready, timeWaited.ToString());
            }

            return ready;
        }

        /// <summary>
        /// Validation here runs only when the node can report amplitude and velocity and the ramps
        /// were not validated at initialization. SinPsi ramps, and selections that are not
        /// PiDigitalRamp, skip it entirely.
        /// </summary>
        public void Start()
        {
            if( null == digitalRampNode ) 
                throw NewNullVnInvalidOpException("Start");

            if ((digitalRampNode.CanQueryAmplitudeAndVelocity) &&
                (prevalidateRamps == false))
            {
                PiDigitalRamp piSelectedRamp = this.SelectedRamp as PiDigitalRamp;
                if (piSelectedRamp != null)
                {
                    // HasRampBeenValidated keeps each ramp from being validated against the device
                    // more than once.
                    if ((!piSelectedRamp.HasRampBeenValidated) && (piSelectedRamp.ScanRampType != ScanRampType.SinPsi))
                    {
                        // ConstraintException is turned into a RampingException carrying the slot,
                        // the device's message, and the configured length and velocity.
                        // ArgumentException is treated as a slot with no ramp on the device.
                        try
                        {
                            piSelectedRamp.ValidateRamp(digitalRampNode);
                        }
                        catch (ConstraintException ex)
                        {
                            // Throw an informative exception to use when logging to the ALARMS.log file.
                            string errorMessage =
                                "Ramp device cannot start. There is a configuration error with the digital ramp at slot {0}. {1} " +
                                "while the ramp configuration specified [{2}um, {3}nm/f].";
                            throw new RampingException(string.Format(errorMessage, piSelectedRamp.SlotNum, ex.Message, piSelectedRamp.ScanLength, piSelectedRamp.RampVelocity));
                        }
                        catch (ArgumentException)
                        {
                            // Throw an informative exception to use when logging to the ALARMS.log file.
                            string errorMessage =
                                "Ramp device cannot start. The ramp configuration file specified a ramp at slot {0} where none exists on the device.";
                            throw new RampingException(string.Format(errorMessage, piSelectedRamp.SlotNum));
                        }
                    }

                    // A ramp that passed through validation can still be flagged invalid, and in
                    // that case the node is never started.
                    if (!piSelectedRamp.IsValidRamp && (piSelectedRamp.ScanRampType != ScanRampType.SinPsi))
                    {
                        throw new RampingException("The selected ramp " + piSelectedRamp.SlotNum + " is not valid in the ramping configuration file.");
                    }
                }
            }

            if (log.IsTraceEnabled)
            {
              log.TraceFormat("{0} Start.", digitalRampNode.NodeId.ToString("X"));
            }

            digitalRampNode.StartCurrentRamp();
        }

        public void PostProcess()
        {

        }

        /// <summary>
        /// The abort command goes out only while the node reports the ramp unfinished; a completed
        /// ramp sends nothing.
        /// </summary>
        public void Abort()
        {
            if( null == digitalRampNode ) 
                throw NewNullVnInvalidOpException("Abort");

            if (log.IsDebugEnabled)
            {
              log.DebugFormat("{0} Abort.", digitalRampNode.NodeId.ToString("X"));
            }

            if (!digitalRampNode.RampInitializationOrRunComplete())
            {
                digitalRampNode.AbortCurrentRamp();
            }
        }

        public void ClearRampCache()
        {
        }

        /// <summary>
        /// Selects the slot the same way SetDeviceRamp does. For a SinPsi ramp in slot 0 it also
        /// runs DDL initialization and blocks until that should be done.
        /// </summary>
        public void Calibrate()
        {
            IRamp ramp = rampStore.GetRamp(digitalRampSpecification);
            PiDigitalScanRamp piDigitalScanRamp = ramp as PiDigitalScanRamp;
            if (piDigitalScanRamp == null)
            {
                throw new RampingException("Invalid Pi Digital ramp.");
            }
            digitalRampNode.SetSelectedRampSlot(piDigitalScanRamp.SlotNum);

            if ((piDigitalScanRamp.ScanRampType == ScanRampType.SinPsi) &&
                (piDigitalScanRamp.SlotNum == 0))
            {
                const int sinDDL_iterations = 15;
                // Frequency is the camera rate divided by 20. A rate of 100 gives 5 Hz, and 15
                // iterations at 5 Hz mean a 3000 ms sleep.
                float sinFrequency = (float)(piDigitalScanRamp.CameraRate / 20);
                digitalRampNode.SetSinRampFrequency(sinFrequency);
                digitalRampNode.SetSinRampAmplitude((float)piDigitalScanRamp.ScanLength);
                digitalRampNode.SetSinRampDdlIterations(sinDDL_iterations);
                digitalRampNode.StartDdlInitialization();
                int waitTimeMs = (int)(((double)sinDDL_iterations / sinFrequency) * 1000.0);
                System.Threading.Thread.Sleep(waitTimeMs);
            }

        }

        /// <summary>
        /// Non-SinPsi ramps are type-checked and then left unchanged. For SinPsi, the scanner
        /// offset measures from the middle of the scan: with a maximum length of 100 and an offset
        /// of 10, the node gets 40.
        /// </summary>
        public void SetRampOffset(double offset)
        {
            IRamp ramp = rampStore.GetRamp(digitalRampSpecification);
            PiDigitalScanRamp piDigitalScanRamp = ramp as PiDigitalScanRamp;
            if (piDigitalScanRamp == null)
            {
                throw new RampingException("Invalid Pi Digital ramp.");
            }

             if (piDigitalScanRamp.ScanRampType == ScanRampType.SinPsi)
             {
                 double scanLength = this.Configuration.ScanningConfiguration.MaxScanLength;
                 digitalRampNode.SetScannerOffset((float)((scanLength/2) - offset));

             }          
        }
        #endregion

        #endregion

        #endregion
        #region IPersistentDevice Members

        /// <summary>
        /// The node id is written only when a node exists. The subsections are created fresh, and
        /// prevalidateRamps plus the three scanning values are copied from rampDeviceConfig, so the
        /// store and the configuration must both be set.
        /// </summary>
        public RampDeviceSectionBase ToRampDeviceSection()
        {
            PiDigitalRampDeviceSection rampDeviceData = new PiDigitalRampDeviceSection();
            if (null != this.digitalRampNode)
            {
                rampDeviceData.NodeId = this.digitalRampNode.NodeId;
            }
            rampDeviceData.NetworkId = canNetworkId;
            rampDeviceData.DeviceId = this.DeviceIdString;
            rampDeviceData.ConfigDirectory = this.configDirectory;
            rampDeviceData.RampDeviceType = "PiDigital";
            rampDeviceData.ScanCal = ScanCal;
            rampDeviceData.RampStore = this.RampStore.ToRampStoreSection();
            
            rampDeviceData.RampDeviceConfiguration.DigitalScanConfiguration = new DigitalScanDeviceConfigurationSection();
            rampDeviceData.RampDeviceConfiguration.DigitalScanConfiguration.PreValidateRamps = prevalidateRamps;

            rampDeviceData.RampDeviceConfiguration.ScanConfiguration = new ScanDeviceConfigurationSection();
            rampDeviceData.RampDeviceConfiguration.ScanConfiguration.MaxScanLength =  rampDeviceConfig.ScanningConfiguration.MaxScanLength;
            rampDeviceData.RampDeviceConfiguration.ScanConfiguration.MaxScanVelocity =  rampDeviceConfig.ScanningConfiguration.MaxScanVelocity;
            rampDeviceData.RampDeviceConfiguration.ScanConfiguration.PositiveSlopeRampDirection =  rampDeviceConfig.ScanningConfiguration.PositiveSlopeRampDirection;

            return rampDeviceData;
        }
        #endregion

        /// <summary>
        /// Only stores the specification; the node is not touched until PrepareRamp or Calibrate
        /// selects the slot.
        /// </summary>
        public void SetScanRamp(ScanRampSpecification rampSpecification)
        {
            digitalRampSpecification = rampSpecification;
        }

        /// <summary>
        /// Comes from the configuration and is persisted by ToRampDeviceSection; no ramp operation
        /// in this class reads it.
        /// </summary>
        public double ScanCal
        {
            get { return scanCal; }
            set { scanCal = value; }
        }
    }
}
