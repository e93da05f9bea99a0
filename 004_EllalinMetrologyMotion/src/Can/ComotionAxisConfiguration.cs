/*
 * Turns one axis configuration section into a resolved CANopen DS402 drive, the CAN network it
 * sits on, every joystick node on that network and an optional external encoder. ReadSection
 * parses the raw values: network ID, node ID or SID, home offset, timeouts, blended move types,
 * flags and encoder settings. Bad or out-of-range values fall back to defaults with a warning.
 * PostProcessSection then resolves those values against the hardware device collection and throws
 * MotionException or ParameterNotFoundException when a required device cannot be found or the
 * identifiers disagree. PostProcessSection reads the fields ReadSection fills, so it has to run
 * after it, and Reset returns every value to its default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// Axis settings for a CANopen drive. The device references and derived axis ID are only
    /// meaningful once the section has been read and post-processed.
    /// </summary>
    public class ComotionAxisConfiguration : AbstractAxisConfiguration
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ComotionAxisConfiguration));

        /// <summary>
        /// Fails fast on a null collection, because FindNetwork searches it later. The string
        /// fields start empty and the home offset starts as NaN with no units, so the getters never
        /// return null before a section is read.
        /// </summary>
        public ComotionAxisConfiguration(HardwareDeviceCollection deviceCollection)
        {
            if (deviceCollection == null)
                throw new ArgumentNullException("deviceCollection");

            devices = deviceCollection;
            blendMoveTypes = new List<short>();
            homeOffset = new NumberUnitPair(double.NaN, Ellalin.Metrology.Analysis.Interop.Unit.NoUnits);
            networkID = string.Empty;
            nodeSID = string.Empty;
            // The wrapper is a view over blendMoveTypes, not a copy. Entries that ReadSection
            // adds, and the Clear in Reset, show through BlendedMoveTypes without recreating it.
            readonlyBlendMoveTypes = new ReadOnlyCollection<short>(blendMoveTypes);
            joysticks = new List<Joystick>();
        }

        #region Public Properties

        /// <summary>
        /// Parsed 16-bit move type codes from the BlendMoveTypes key, in the order they were
        /// listed, with unparseable entries dropped.
        /// </summary>
        public ReadOnlyCollection<short> BlendedMoveTypes
        {
            get { return readonlyBlendMoveTypes; }
        }

        /// <summary>
        /// Null until PostProcessSection resolves a node. It also stays null if the node ID is
        /// negative and no SID is set, because both lookups are then skipped.
        /// </summary>
        public DS402Device DS402Device
        {
            get { return ds402Device; }
        }

        /// <summary>
        /// Null when ExternalEncoderSID is not configured; otherwise PostProcessSection either
        /// finds a CanCoder or throws.
        /// </summary>
        public CanCoder ExternalEncoder
        {
            get { return externalEncoder; }
        }

        /// <summary>
        /// Left as parsed unless it came back as NaN or negative infinity, in which case it is 2.0.
        /// </summary>
        public double ExternalEncoderInPositionScale
        {
            get { return externalEncoderInPositionScale; }
        }

        /// <summary>
        /// Always positive after ReadSection, because zero, negative and unconvertible values are
        /// replaced by 5000.
        /// </summary>
        public int ExternalEncoderInPositionTimeout
        {
            get { return externalEncoderInPositionTimeout; }
        }

        public HardwareDeviceCollection HardwareDevices
        {
            get { return devices; }
        }

        public NumberUnitPair HomeOffset
        {
            get { return homeOffset; }
        }

        public int HomeStatusTimeout
        {
            get { return homeStatusTimeout; }
        }

        public bool InferEStop
        {
            get { return inferEStop; }
        }

        /// <summary>
        /// Returns the backing list itself, so callers see the joysticks PostProcessSection adds
        /// and can also change it.
        /// </summary>
        public IList<Joystick> Joysticks
        {
            get { return joysticks; }
        }

        public string NetworkId
        {
            get { return networkID; }
        }

        public int NodeId
        {
            get { return nodeID; }
        }

        public string NodeSId
        {
            get { return nodeSID; }
        }

        public bool ReportPositionOnlyWhenMoving
        {
            get { return reportPositionOnlyWhenMoving; }
        }

        public bool ZStopPositiveLimit
        {
            get { return zStopPositiveLimit; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Matches DeviceIdString against the configured network ID ignoring case, and stops at the
        /// first match. If that first match is not a CanOpenNetwork, the cast yields null and the
        /// method throws rather than searching further.
        /// </summary>
        private CanOpenNetwork FindNetwork()
        {
            CanOpenNetwork network = null;

            foreach (IHardwareDevice device in devices)
            {
                if (string.Compare(device.DeviceIdString, networkID, true) == 0)
                {
                    network = device as CanOpenNetwork;
                    break;
                }
            }

            if (network == null)
            {
                string message = string.Format("Cannot find CAN network \"{0}\" in the device collection.", networkID);
                throw new MotionException(message);
            }

            return network;
        }

        /// <summary>
        /// Only used when the node ID is positive; zero or negative returns null so the SID can
        /// decide. CANopen node IDs are bytes, so a value such as 300 makes Convert.ToByte
        /// overflow. That overflow is logged and leaves device null, which then becomes the
        /// MotionException below.
        /// </summary>
        private DS402Device FindDs402DeviceById(CanOpenNetwork network)
        {
            DS402Device device = null;

            if (nodeID > 0)
            {
                try
                {
                    byte id = Convert.ToByte(nodeID);
                    device = network.GetCanNode(id) as DS402Device;
                }
                catch (OverflowException e)
                {
                    if (log.IsWarnEnabled == true)
                    {
                        string message = ExceptionFormatter.FormatDescription("Error converting the node ID value (" + nodeID + ") to a byte", e);
                        log.Warn(message, e);
                    }
                }

                if (device == null)
                {
                    string message = string.Format("Cannot find DS402 node with node ID {0}", nodeID);
                    throw new MotionException(message);
                }
            }

            return device;
        }

        /// <summary>
        /// Returns null when no SID is configured. A SID that names no node, or a node that is not
        /// a DS402Device, throws.
        /// </summary>
        private DS402Device FindDs402DeviceBySid(CanOpenNetwork network)
        {
            DS402Device device = null;

            if (string.IsNullOrEmpty(nodeSID) == false)
            {
                device = network.GetCanNode(nodeSID) as DS402Device;

                if (device == null)
                {
                    string message = string.Format("Cannot find DS402 node with ID string \"{0}\"", nodeSID);
                    throw new MotionException(message);
                }
            }

            return device;
        }

        /// <summary>
        /// Unlike FindNetwork, this comparison is case-sensitive. The first node whose SID matches
        /// decides the outcome: a CanCoder is returned, and any other type throws at once without
        /// looking at later nodes.
        /// </summary>
        private CanCoder FindExternalEncoder(CanOpenNetwork network)
        {
            CanCoder encoder = null;

            if (string.IsNullOrEmpty(externalEncoderSid) == false)
            {
                foreach (CanNode node in network.Nodes)
                {
                    if (node.DeviceIdString == externalEncoderSid)
                    {
                        encoder = node as CanCoder;

                        if (encoder != null)
                            break;

                        string message = string.Format("The external encoder device was found, but it is not the correct type. Supported types are: {0}", typeof(CanCoder));

                        if (log.IsWarnEnabled == true)
                        {
                            log.Warn(message);
                        }

                        throw new MotionException(message);
                    }
                }

                if (encoder == null)
                {
                    string message = string.Format("Did not find an extern encoder or any device with SID \"{0}\"", externalEncoderSid);

                    if (log.IsWarnEnabled == true)
                    {
                        log.Warn(message);
                    }

                    throw new MotionException(message);
                }
            }

            return encoder;
        }

        #endregion

        #region Base Class / Interface Overrides

        /// <summary>
        /// The order of steps matters here. The network must exist before joysticks and nodes can
        /// be looked up, and ds402Device must be assigned before ReadAxisId, which reads it, is
        /// called.
        /// </summary>
        protected override void PostProcessSection(ConfigurationSection section)
        {
            base.PostProcessSection(section);

            if (string.IsNullOrEmpty(networkID))
                throw new ParameterNotFoundException(NetworkIdKey);

            CanOpenNetwork network = FindNetwork();
            // Every node of type Joystick on the network is collected, whether or not it is
            // related to this axis.
            foreach (CanNode node in network.Nodes)
            {
                Joystick joystick = node as Joystick;
                if (joystick != null)
                {
                    // Appends without clearing; only Reset empties the list.
                    joysticks.Add(joystick);
                }
            }

            // Node ID 0 with an empty SID means neither identifier was given. At least one is
            // required to pick the drive.
            if (nodeID == 0 && string.IsNullOrEmpty(nodeSID))
            {
                if (log.IsWarnEnabled == true)
                {
                    string message = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.MissingConfigurationEntry_Key");
                    message = string.Format(message, NodeIdKey + "\" or \"" + NodeSIdKey);
                    log.Warn(message);
                }

                throw new ParameterNotFoundException(NodeIdKey + " or " + NodeSIdKey);
            }

            DS402Device deviceById = FindDs402DeviceById(network);
            DS402Device deviceBySid = FindDs402DeviceBySid(network);

            // When both identifiers resolve, they must name the same node object. For example,
            // NodeID 3 with a SID belonging to node 4 throws here.
            if (deviceById != null && deviceBySid != null && deviceById != deviceBySid)
            {
                string message = string.Format("Both {0} and {1} were specified, but they identify different DS402 devices.", NodeIdKey, NodeSIdKey);

                if (log.IsWarnEnabled == true)
                {
                    log.Warn(message);
                }

                throw new MotionException(message);
            }

            // With both set and agreeing, either reference is the same object; otherwise whichever
            // lookup succeeded is used.
            if (deviceById != null)
                ds402Device = deviceById;
            else if (deviceBySid != null)
                ds402Device = deviceBySid;

            // Depends on ds402Device just assigned above; called before that, it would return 0.
            this.AxisId = ReadAxisId(section);
            externalEncoder = FindExternalEncoder(network);
        }

        /// <summary>
        /// Base values are read first. Each key below falls back to a default when missing, so a
        /// section holding only NetworkID and NodeID still loads.
        /// </summary>
        protected override void ReadSection(ConfigurationSection section)
        {
            base.ReadSection(section);
            
            networkID = section.GetValue(NetworkIdKey, string.Empty);

            nodeID = GetInt32(section, NodeIdKey, 0);
            nodeSID = section.GetValue(NodeSIdKey, string.Empty);

            // The home offset is always parsed with invariant formatting, so "1.5" means one and a
            // half regardless of the machine's culture.
            IFormatProvider provider = CultureInfo.InvariantCulture.NumberFormat;
            homeOffset = GetNumberUnitPairAndWarn(section, HomeOffsetKey, provider, UnitType.Position);

            try
            {
                // Any exception from the conversion, not just format errors, falls back to the
                // 60000 msec default.
                homeStatusTimeout = GetInt32(section, HomeStatusTimeoutKey, DefaultHomeStatusTimeout);
            }
            catch (Exception e)
            {
                if (log.IsWarnEnabled == true)
                {
                    string message = ExceptionFormatter.FormatDescription("Error converting \"HomeStatusTimeout\" to a 32-bit integer. Setting to default value of " + DefaultHomeStatusTimeout + " msec.", e);
                    log.Warn(message, e);
                }

                homeStatusTimeout = DefaultHomeStatusTimeout;
            }

            // A timeout that parsed but is zero or negative, such as -5, is also replaced by 60000
            // msec.
            if (homeStatusTimeout <= 0)
            {
                if (log.IsWarnEnabled == true)
                {
                    log.WarnFormat("Invalid value of {0} for {1}.  Setting to default value of {2}",
                                   homeStatusTimeout, HomeStatusTimeoutKey, DefaultHomeStatusTimeout);
                }

                homeStatusTimeout = DefaultHomeStatusTimeout;
            }

            string blendMoveList = section.GetValue(BlendMoveTypesKey, string.Empty);

            if (string.IsNullOrEmpty(blendMoveList) == false)
            {
                // Entries are split on the current culture's list separator, such as "," under
                // en-US. A list written with a different separator stays one entry.
                string[] separator = { CultureInfo.CurrentCulture.TextInfo.ListSeparator };
                string[] entries = blendMoveList.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                foreach (string entry in entries)
                {
                    // Whitespace-only pieces are skipped. An entry that raises FormatException or
                    // OverflowException is logged and dropped while the others are still added.
                    // Entries are appended to whatever the list already holds.
                    if (entry.Trim().Length > 0)
                    {
                        try
                        {
                            blendMoveTypes.Add(GetInt16(entry, short.MinValue));
                        }
                        catch (FormatException e)
                        {
                            if (log.IsWarnEnabled == true)
                            {
                                string message = ExceptionFormatter.FormatDescription("Error converting \"" + entry + "\" to an 16-bit integer. Blended moves may not behave as expected.", e);
                                log.Warn(message, e);
                            }
                        }
                        catch (OverflowException e)
                        {
                            if (log.IsWarnEnabled == true)
                            {
                                string message = ExceptionFormatter.FormatDescription("Error converting \"" + entry + "\" to a 16-bit integer. Blended moves may not behave as expected.", e);
                                log.Warn(message, e);
                            }
                        }
                    }
                }
            }

            inferEStop = section.GetValue(InferEStopKey, DefaultInferEStop);
            zStopPositiveLimit = section.GetValue(ZStopPositiveLimitKey, DefaultZStopPositiveLimit);

            externalEncoderSid = section.GetValue(ExternalEncoderSidKey, string.Empty);

            // Only NaN, which is treated as a missing key and needs no warning, and negative
            // infinity, which is treated as a failed conversion, are replaced by 2.0. Zero,
            // negative and positive infinity values are kept as read.
            externalEncoderInPositionScale = GetDouble(section, ExternalEncoderInPositionScaleKey, NumberFormatInfo);
            if (double.IsNaN(externalEncoderInPositionScale))
            {
                externalEncoderInPositionScale = DefaultExternalEncoderInPositionScale;
            }
            else if (double.IsNegativeInfinity(externalEncoderInPositionScale))
            {
                if (log.IsWarnEnabled == true)
                {
                    log.WarnFormat("Error converting \"ExternalEncoderInPositionScale\" to a double. Setting to default value of " + DefaultExternalEncoderInPositionScale);
                }

                externalEncoderInPositionScale = DefaultExternalEncoderInPositionScale;
            }

            try
            {
                // Same fallback rules as HomeStatusTimeout, with a 5000 msec default.
                externalEncoderInPositionTimeout = GetInt32(section, ExternalEncoderInPositionTimeoutKey, DefaultExternalEncoderInPositionTimeout);
            }
            catch (Exception e)
            {
                if (log.IsWarnEnabled)
                {
                    string message = ExceptionFormatter.FormatDescription("Error converting \"ExternalEncoderInPositionTimeout\" to a 32-bit integer. Setting to default value of " + DefaultExternalEncoderInPositionTimeout + " msec.", e);
                    log.Warn(message, e);
                }

                externalEncoderInPositionTimeout = DefaultExternalEncoderInPositionTimeout;
            }

            if (externalEncoderInPositionTimeout <= 0)
            {
                if (log.IsWarnEnabled == true)
                {
                    log.WarnFormat("Invalid value of {0} for {1}.  Setting to default value of {2} msec", externalEncoderInPositionTimeout, ExternalEncoderInPositionTimeoutKey, DefaultExternalEncoderInPositionTimeout);
                }

                externalEncoderInPositionTimeout = DefaultExternalEncoderInPositionTimeout;
            }

            reportPositionOnlyWhenMoving = section.GetValue(ReportPositionOnlyWhenMovingKey, DefaultReportPositionOnlyWhenMoving);
        }

        /// <summary>
        /// Packs the module number into the bits above the 8-bit node ID; the section argument is
        /// not used. Node 5 on module 2 gives (2 &lt;&lt; 8) | 5 = 517, and a negative module
        /// number is clamped to 0, giving just 5. With no resolved drive the result is 0.
        /// </summary>
        protected override int ReadAxisId(ConfigurationSection section)
        {
            if (ds402Device == null)
                return 0;

            byte deviceId = ds402Device.NodeId;
            int moduleNumber = Math.Max(0, ds402Device.MultipleDeviceProfileModuleNumber);
            return (moduleNumber << 8) | deviceId;
        }

        /// <summary>
        /// Lists are cleared in place rather than replaced, because they are readonly and the
        /// blended move type wrapper shares its list.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();

            blendMoveTypes.Clear();
            homeOffset = new NumberUnitPair(double.NaN, Ellalin.Metrology.Analysis.Interop.Unit.NoUnits);
            networkID = string.Empty;
            nodeID = 0;
            nodeSID = string.Empty;
            homeStatusTimeout = DefaultHomeStatusTimeout;
            inferEStop = DefaultInferEStop;
            zStopPositiveLimit = DefaultZStopPositiveLimit;
            externalEncoder = null;
            externalEncoderInPositionScale = DefaultExternalEncoderInPositionScale;
            externalEncoderInPositionTimeout = DefaultExternalEncoderInPositionTimeout;
            reportPositionOnlyWhenMoving = DefaultReportPositionOnlyWhenMoving;
            ds402Device = null;
            joysticks.Clear();
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Owned here and exposed only through readonlyBlendMoveTypes. ReadSection fills it and
        /// Reset empties it.
        /// </summary>
        private readonly List<short> blendMoveTypes;
        private NumberUnitPair homeOffset;
        private string networkID;
        private int nodeID;
        private string nodeSID;
        private readonly ReadOnlyCollection<short> readonlyBlendMoveTypes;
        private int homeStatusTimeout;
        private bool inferEStop;
        private bool zStopPositiveLimit;
        /// <summary>
        /// Supplied once by the constructor and searched by FindNetwork on each post-processing
        /// pass.
        /// </summary>
        private readonly HardwareDeviceCollection devices;
        private DS402Device ds402Device;
        private readonly List<Joystick> joysticks;
        private CanCoder externalEncoder;
        private string externalEncoderSid;

        private double externalEncoderInPositionScale;
        private int externalEncoderInPositionTimeout;
        private bool reportPositionOnlyWhenMoving;

        #endregion

        #region Key Constants

        /// <summary>
        /// Key names looked up in the configuration section; the NodeID and NodeSID names also
        /// appear in the missing-entry and conflict messages.
        /// </summary>
        private const string BlendMoveTypesKey = "BlendMoveTypes";
        private const string HomeOffsetKey = "HomeOffset";
        private const string NetworkIdKey = "NetworkID";
        private const string NodeIdKey = "NodeID";
        private const string NodeSIdKey = "NodeSID";
        private const string HomeStatusTimeoutKey = "HomeStatusTimeout";
        private const string InferEStopKey = "InferEStop";
        private const string ZStopPositiveLimitKey = "ZStopPositiveLimit";
        private const string ExternalEncoderSidKey = "ExternalEncoderSID";
        private const string ExternalEncoderInPositionScaleKey = "ExternalEncoderInPositionScale";
        private const string ExternalEncoderInPositionTimeoutKey = "ExternalEncoderInPositionTimeout";
        private const string ReportPositionOnlyWhenMovingKey = "ReportPositionOnlyWhenMoving";

        /// <summary>
        /// The timeouts are in milliseconds, matching the warning messages that report them in
        /// msec.
        /// </summary>
        private const int DefaultHomeStatusTimeout = 60000;
        private const bool DefaultInferEStop = false;
        private const bool DefaultZStopPositiveLimit = false;
        private const double DefaultExternalEncoderInPositionScale = 2.0;
        private const int DefaultExternalEncoderInPositionTimeout = 5000;
        private const bool DefaultReportPositionOnlyWhenMoving = false;

        #endregion
    }
}
