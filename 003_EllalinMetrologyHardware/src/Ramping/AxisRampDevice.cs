/*
 * Runs a scan ramp by moving one motion axis. Start records the axis's commanded position and its
 * velocity. It works out start and end targets from the scan ramp specification, the scan offset
 * and the configured slope direction, then moves to the start. Next it sets a velocity of ramp
 * slope times camera rate and begins a non-blocking move to the end. Start, Abort and PostProcess
 * share the isRamping flag; the last two halt the axis, restore the recorded velocity and send it
 * back to the recorded position. PrepareRamp only logs, and the calibration, offset and cache
 * calls are empty.
 */
using System;

using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Hardware.Ramping {
    public class AxisRampDevice : MarshalByRefHardwareDevice, IScanRampDevice {

        private static readonly ILog log = LogManager.GetLogger(typeof(AxisRampDevice));
        private AxisRampStore rampStore;
        private IAxisBase axis;
        private IRampSpecification axisRampSpecification;

        /// <summary>
        /// Read in micrometres by the target calculations: added to half the scan length for
        /// bipolar ramps, used alone for unipolar ones, and added to the full length for the end
        /// target.
        /// </summary>
        private double scanOffset;
        private double scanCal;

        private RampDeviceConfiguration rampDeviceConfig;
        /// <summary>
        /// Recorded by Start so Abort and PostProcess can put the axis back; an empty position or a
        /// NaN velocity means nothing was recorded.
        /// </summary>
        private UnitNumberWithEvents initialPosition;
        private double initialVelocity;
        private UnitNumberWithEvents startTargetPosition;
        private UnitNumberWithEvents endTargetPosition;
        /// <summary>
        /// True from just before the first move in Start until Abort or PostProcess has returned
        /// the axis; both do nothing to the axis while it is false.
        /// </summary>
        private bool isRamping;
        private string configFileName;

        /// <summary>
        /// Creates the three position holders on a micrometre linear converter and marks them
        /// empty, so the IsEmpty checks in Abort and PostProcess hold before any Start.
        /// </summary>
        public AxisRampDevice() {
            LinearConverter linearConverter = new LinearConverter(Unit.MicroMeters);
            this.initialPosition = new UnitNumberWithEvents(new UnitNumber(linearConverter));
            this.startTargetPosition = new UnitNumberWithEvents(new UnitNumber(linearConverter));
            this.endTargetPosition = new UnitNumberWithEvents(new UnitNumber(linearConverter));
            this.initialPosition.SetValue(UnitNumberWithEvents.EmptyValue);
            this.startTargetPosition.SetValue(UnitNumberWithEvents.EmptyValue);
            this.endTargetPosition.SetValue(UnitNumberWithEvents.EmptyValue);
        }

        /// <summary>
        /// Sets only the axis; the store, the configuration, the scan offset and the calibration
        /// value keep their defaults.
        /// </summary>
        public AxisRampDevice(IAxis axis) : this() {
            this.axis = axis;
        }

        /// <summary>
        /// The store and the section must be the axis-specific concrete types, and the section's
        /// AxisId must select a device in the collection that implements IAxisBase; any other case
        /// throws.
        /// </summary>
        public AxisRampDevice(RampDeviceSectionBase configSection, IRampStore rampStore, RampDeviceConfiguration rampDeviceConfig, HardwareDeviceCollection devices) : this() {
            if (devices == null) {
                throw new ArgumentNullException("devices", "Device collection is a null reference.");
            }
            if (configSection == null) {
                throw new ArgumentNullException("configSection", "Configuration section is a null reference.");
            }
            if (rampStore == null) {
                throw new ArgumentNullException("rampStore", "Ramp store is a null reference.");
            }
            AxisRampStore axisRampStore = rampStore as AxisRampStore;
            if (axisRampStore == null) {
                throw new ArgumentException("Invalid axis ramp store.");
            }
            AxisRampDeviceSection axisRampDeviceSection = configSection as AxisRampDeviceSection;
            if (axisRampDeviceSection == null) {
                throw new RampingException("Invalid axis ramp device configuration.");
            }
            this.rampStore = axisRampStore;
            this.SetIdString(configSection.DeviceId);
            this.rampDeviceConfig = rampDeviceConfig;
            this.scanOffset = axisRampDeviceSection.ScanOffset;
            this.scanCal = axisRampDeviceSection.ScanCal;
            this.axis = devices[axisRampDeviceSection.AxisId] as IAxisBase;

            if (this.axis == null) {
                throw new RampingException("Axis ramp device device configuration contains invalid reference to an axis.");
            }
        }

        /// <summary>
        /// Shifts from the initial position by half the scan length plus the offset for bipolar
        /// ramps, by the offset alone for unipolar ones, and by zero otherwise. The shift is
        /// negative when the configured positive-slope direction equals the ramp direction.
        /// Example: initial 1000 µm, bipolar, length 200, offset 10, equal directions: 1000 + 110 ×
        /// -1 = 890 µm.
        /// </summary>
        private void CalculateStartTargetPosition() {
            double current = this.initialPosition.GetValue(Unit.MicroMeters);
            double scanLength = 0.0;
            if (ScanRampSpecification.Polarity == RampPolarity.Bipolar) {
                scanLength = ScanRampSpecification.ScanLength / 2.0 + scanOffset;
            } else if (ScanRampSpecification.Polarity == RampPolarity.Unipolar) {
                scanLength = scanOffset;
            }
            double scale = 1.0;
            ScanDeviceConfiguration scanConfig = this.rampDeviceConfig.ScanningConfiguration;
            if ((scanConfig.PositiveSlopeRampDirection == RampDirection.Downward &&
                ScanRampSpecification.Direction == RampDirection.Downward) ||
                (scanConfig.PositiveSlopeRampDirection == RampDirection.Upward &&
                ScanRampSpecification.Direction == RampDirection.Upward)) {
                scale = -1;
            }
            current += scanLength * scale;
            this.startTargetPosition.SetValue(current, Unit.MicroMeters);
        }

        /// <summary>
        /// Moves the full length plus the offset from the start, in the opposite sense to the
        /// start's shift. Continuing the example: 890 - 210 × -1 = 1100 µm. With differing
        /// directions the start is 1110 µm and the end is 1110 - 210 = 900 µm.
        /// </summary>
        private void CalculateEndTargetPosition() {
            double current = this.startTargetPosition.GetValue(Unit.MicroMeters);
            double scanLength = ScanRampSpecification.ScanLength + scanOffset;
            double scale = 1.0;
            ScanDeviceConfiguration scanConfig = this.rampDeviceConfig.ScanningConfiguration;
            if ((scanConfig.PositiveSlopeRampDirection == RampDirection.Downward &&
                ScanRampSpecification.Direction == RampDirection.Downward) ||
                (scanConfig.PositiveSlopeRampDirection == RampDirection.Upward &&
                ScanRampSpecification.Direction == RampDirection.Upward)) {
                scale = -1;
            }
            current -= scanLength * scale;
            this.endTargetPosition.SetValue(current, Unit.MicroMeters);
        }

        /// <summary>
        /// Each conversion helper builds a temporary UnitNumber on the axis's own converter, sets a
        /// value in one unit and reads it in another; the using block disposes it.
        /// </summary>
        private double ConvertPositionFromBase(double position, Unit unit) {
            double result;
            using (UnitNumber posNum = new UnitNumber(this.axis.PositionConverter)) {
                posNum.SetValue(position, this.axis.PositionUnit);
                result = posNum.GetValue(unit);
            }
            return result;
        }

        private double ConvertVelocityFromBase(double velocity, Unit unit) {
            double result;
            using (UnitNumber velNum = new UnitNumber(this.axis.VelocityConverter)) {
                velNum.SetValue(velocity, this.axis.VelocityUnit);
                result = velNum.GetValue(unit);
            }
            return result;
        }

        /// <summary>
        /// Goes the other way: takes a value in the given unit and returns it in the axis's
        /// velocity unit, which Start passes to SetVelocity with that unit.
        /// </summary>
        private double ConvertVelocityToBase(double velocity, Unit unit) {
            using (UnitNumber velNum = new UnitNumber(this.axis.VelocityConverter)) {
                velNum.SetValue(velocity, unit);
                return velNum.GetValue(this.axis.VelocityUnit);
            }
        }

        #region Implementation of IScanRampDevice 
        #region Public Properties 

        public IAxisBase Axis {
            get { return this.axis; }
        }

        /// <summary>
        /// Null when the assigned specification is not a ScanRampSpecification; Start and both
        /// target calculations dereference it unchecked.
        /// </summary>
        private ScanRampSpecification ScanRampSpecification {
            get {
                return this.axisRampSpecification as ScanRampSpecification;
            }
        }
        #endregion

        #region Properties implementing IRampDevice
        /// <summary>
        /// Looks the specification up in the store and, on a miss, returns a newly generated ramp;
        /// with no specification it returns null.
        /// </summary>
        public IRamp SelectedRamp {
            get {
                IRamp selectedRamp = null;
                if (this.axisRampSpecification != null) {
                    selectedRamp = this.rampStore.GetRamp(this.axisRampSpecification);
                    if (selectedRamp == null) {
                        return this.rampStore.GenerateRamp(this.axisRampSpecification);
                    }
                }
                return selectedRamp;
            }
        }

        public IRampSpecification RampSpecification {
            get { return this.axisRampSpecification; }
            set { this.axisRampSpecification = value; }
        }

        /// <summary>
        /// Always false; together with PrepareRamp only logging and WaitUntilReady returning true
        /// at once, there is no preparation step.
        /// </summary>
        public Boolean IsRampPrepared {
            get {
                return false;
            }
        }

        public IRampStore RampStore {
            get { return this.rampStore; }
        }

        public Boolean SupportsHardwareTrigger {
            get { return false; }
        }

        /// <summary>
        /// Fixed, whichever axis the configuration selects.
        /// </summary>
        public String Name {
            get { return "Z-Axis"; }
        }

        public RampDeviceConfiguration Configuration {
            get { return this.rampDeviceConfig; }
        }

        public RampDeviceType RampDeviceType {
            get { return RampDeviceType.Axis; }
        }

        public float DefaultRampOffset {
            get { return 0; }
        }

        public string ConfigurationFileName {
            get { return this.configFileName; }
            set { this.configFileName = value; }
        }
        #endregion

        #region Methods
        public void PrepareRamp() {
            if (log.IsDebugEnabled) {
                String message = String.Format("{0} PrepareRamp.", this.axis.DeviceId.ToString("X"));
                log.Debug(message);
            }
        }

        public Boolean WaitUntilReady(int timeout) {
            if (log.IsDebugEnabled) {
                log.Debug("WaitUntilReady");
            }
            return true;
        }

        /// <summary>
        /// Clears every value from an earlier scan first, so that if Start fails, Abort finds
        /// nothing stale to restore.
        /// </summary>
        public void Start() {
            this.initialVelocity = Double.NaN;
            this.initialPosition.SetValue(UnitNumberWithEvents.EmptyValue);
            this.startTargetPosition.SetValue(UnitNumberWithEvents.EmptyValue);
            this.endTargetPosition.SetValue(UnitNumberWithEvents.EmptyValue);

            if (this.axis == null) {
                throw new RampingException("Cannot perform scan with axis, hardware not available.");
            }

            if (log.IsDebugEnabled) {
                String message = String.Format("{0} Start.", this.axis.DeviceId.ToString("X"));
                log.Debug(message);
            }
            // Throws before isRamping is set, so no Abort is needed.
            if (!this.axis.IsHomed) {
                throw new RampingException("Cannont perform scan with axis, axis is not homed.");
            }

            //Set velocity.
            this.initialVelocity = this.axis.GetVelocityInUnit(Unit.MilliMetersPerSecond);
            // A zero velocity becomes 100 mm/s for the positioning move; Abort and PostProcess
            // later restore this 100, not zero.
            if (initialVelocity == 0) {
                this.initialVelocity = 100;
                this.axis.SetVelocity(this.initialVelocity, Unit.MilliMetersPerSecond);
            }

            //Move to starting point.
            this.axis.MoveMode = AxisMoveMode.Absolute;
            // The commanded, not the actual, position is recorded, and it is where Abort and
            // PostProcess send the axis back.
            this.initialPosition.SetValue(this.axis.CommandedPosition, this.axis.PositionUnit);
            this.CalculateStartTargetPosition();
            this.CalculateEndTargetPosition();
            // 3um * 83 = 2490.0um/s
            Double unitsPerScan = this.ScanRampSpecification.RampSlope * this.ScanRampSpecification.CameraRate;
            Double unitsVelocity = this.ConvertVelocityToBase(unitsPerScan, Unit.MicroMetersPerSecond);

            if (log.IsDebugEnabled) {
                log.DebugFormat("Start initial velocity - {0}um\\s.", initialVelocity);
                log.DebugFormat("Start initial position - {0}um.", initialPosition);
                log.DebugFormat("Start start target - {0}um.", startTargetPosition);
                log.DebugFormat("Start end target - {0}um.", endTargetPosition);
                log.DebugFormat("Start target velocity - {0}um\\s.", ConvertVelocityFromBase(unitsVelocity, Unit.MilliMetersPerSecond));
            }
            // Set before the first move so that the Abort in the catch block halts and returns the
            // axis.
            this.isRamping = true;
            try {
                double targetPosition = this.startTargetPosition.GetValue(Unit.MicroMeters);
                // Blocking positioning move at the recorded velocity; the scan velocity is only
                // applied once the axis has reached the start.
                this.axis.Move(targetPosition, Unit.MicroMeters);
                if (log.IsDebugEnabled) {
                    targetPosition = this.axis.GetActualPositionInUnit(Unit.MicroMeters);
                    log.DebugFormat("Start after initial move new position, {0}um.", targetPosition);
                }

                this.axis.SetVelocity(unitsVelocity, this.axis.VelocityUnit);
                // Non-blocking, so Start returns while the axis sweeps to the end; PostProcess or
                // Abort end the scan.
                this.axis.MoveAsync(this.endTargetPosition.GetValue(this.Axis.PositionUnit), this.axis.PositionUnit);
                if (log.IsDebugEnabled) {
                    Double unitsActual = this.axis.GetActualPositionInUnit(Unit.MicroMeters);
                    log.DebugFormat("Start after move aync new position, {0}um.", unitsActual);
                }
            } catch (Exception ex) {
                log.Debug("Recovering from error during move for axis ramp, " + ex.Message);
                this.Abort();
                throw;
            }
        }

        /// <summary>
        /// Beyond logging, acts only while a scan runs: it halts the axis, restores the recorded
        /// velocity and waits on a move back to the recorded position.
        /// </summary>
        public void Abort() {
            if (log.IsDebugEnabled) {
                String message = String.Format("{0} Abort.", this.axis.DeviceId.ToString("X"));
                log.Debug(message);
            }
            if (this.isRamping) {
                if (log.IsDebugEnabled) {
                    Double current = this.ConvertPositionFromBase(this.axis.ActualPosition, Unit.MicroMeters);
                    log.DebugFormat("Abort current position, {0}um.", current);
                }
                this.axis.Halt();
                if (!Double.IsNaN(this.initialVelocity)) {
                    this.Axis.SetVelocity(this.initialVelocity, Unit.MilliMetersPerSecond);
                }
                if (!this.initialPosition.IsEmpty) {
                    this.axis.Move(this.initialPosition.GetValue(this.axis.PositionUnit));
                }
                this.isRamping = false;
            }
        }

        /// <summary>
        /// Same restoration as Abort, but the move back is asynchronous, so the call returns while
        /// the axis travels.
        /// </summary>
        public void PostProcess() {
            if (this.isRamping) {
                this.axis.Halt();
                if (!Double.IsNaN(this.initialVelocity)) {
                    this.axis.SetVelocity(this.initialVelocity, Unit.MilliMetersPerSecond);
                }
                if (!this.initialPosition.IsEmpty) {
                    this.axis.MoveAsync(this.initialPosition.GetValue(this.Axis.PositionUnit));
                }
                this.isRamping = false;
            }
        }

        public void Calibrate() {
        }

        public void SetRampOffset(double offset) {
        }

        public void ClearRampCache() {

        }

        /// <summary>
        /// Returns null; this device builds no configuration section.
        /// </summary>
        public RampDeviceSectionBase ToRampDeviceSection() {
            return null;
        }
        #endregion
        #endregion

        public double ScanCal {
            get {
                return this.scanCal;
            }
            set {
                this.scanCal = value;
            }
        }
    }
}
