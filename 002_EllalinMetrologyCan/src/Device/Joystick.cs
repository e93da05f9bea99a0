/*
 * Drives a CAN joystick node that also commands up to eight motion axes, turning device-dictionary
 * registers into cached status, change events and motion commands. Joystick owns the cached state:
 * the decoded status word, each axis's status and move profile, and the available-axis bits. The
 * nested JoystickIo resolves each register once and does most reads and writes, taking and
 * returning cache values. Initialization runs in order: resolve registers, wire transmit PDOs to
 * handlers, finish base setup, refresh state with MakeDeviceStateCurrent, then clear or report
 * start-up errors. Afterwards, incoming PDOs update the caches and raise events, and commands go
 * out through JoystickIo.
 */
namespace Ellalin.Metrology.Can.Device
{
    using Dio = Ellalin.Metrology.Can.Configuration.DictionaryEntryDataType;
    using EllalinErrors = Ellalin.Metrology.ErrorHandling;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Can.ErrorTracking;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Collections;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;

    /// <summary>
    /// Each per-axis array in this class has eight slots indexed 0–7, the same range every public
    /// axis method checks before indexing them.
    /// </summary>
    [ActivationFactory("Joystick", false)]
    public class Joystick : CanNode
    {
        /// <summary>
        /// Per-axis registers sit at consecutive object indices: the axis index is added to the
        /// base index and the sub-index stays fixed. So axis 3's move destination is 0x2013 sub 6,
        /// and axis 0's status is 0x2010 sub 5.
        /// </summary>
        private static readonly CanIndex AxisMoveDestinationIndex0 = new CanIndex(0x2010, 6, false, "AxisMoveDestination");

        private static readonly CanIndex AxisMoveVelocityIndex0 = new CanIndex(0x2010, 2, false, "AxisMoveVelocity");

        private static readonly CanIndex AxisProfileIndex0 = new CanIndex(0x2010, 4, false, "AxisProfile");

        private static readonly CanIndex AxisStatusIndex0 = new CanIndex(0x2010, 5, false, "AxisStatus");

        /// <summary>
        /// Per-joystick registers add the joystick index (0–2) to base 0x2002. So joystick 2's dead
        /// zone is 0x2004 sub 2 and its deflection is 0x2004 sub 1.
        /// </summary>
        private static readonly CanIndex DeadZoneIndex0 = new CanIndex(0x2002, 2, false, "DeadZone");

        private static readonly CanIndex DeflectionIndex0 = new CanIndex(0x2002, 1, false, "Deflection");

        /// <summary>
        /// Sentinel written into every cached move profile by MakeDeviceStateCurrent. It equals no
        /// AxisMoveProfile member, so the next SetAxisMoveProfile call sees a difference and writes
        /// the register even with force false.
        /// </summary>
        private const byte AxisMoveProfileBogusValue = 0xFF;

        public const int MinAxisIndex = 0;

        public const int MaxAxisIndex = 7;

        public const int MinJoystickIndex = 0;

        public const int MaxJoystickIndex = 2;

        public const int ZStopAxisIndex = 2;

        /// <summary>
        /// Minimum version of the device dictionary that supports the HaltCommand (the SDO that sends the Halt AxisMoveProfile value).
        /// </summary>
        private static readonly DeviceVersion HaltCommandVersion = new DeviceVersion(5, 0);

        /// <summary>
        /// Minimum version of the device dictionary that supports the DisableAxisCommand (the SDO that sends the Disable AxisMoveProfile value).
        /// </summary>
        private static readonly DeviceVersion DisableAxisCommandVersion = new DeviceVersion(5, 0);

        private static readonly ILog log = LogManager.GetLogger(typeof(Joystick));

        /// <summary>
        /// Name, compared case-insensitively, that locates the 16-bit control register. The enable,
        /// clear-error, reset-e-stop and align/view writes all target that register.
        /// </summary>
        private const string WriteJoystickEnableRegister = "Joystick Control";

        /// <summary>
        /// Millisecond limits for the two phases of an axis reset in ResetDisabledDrives.
        /// MakeDeviceStateCurrent also reuses the not-busy value as its PDO wait limit.
        /// </summary>
        private const int TimeoutResetWaitForBusy = 1000;
        private const int TimeoutResetWaitForNotBusy = 1000;

        /// <summary>
        /// Start-up error handling runs at most 10 passes with a 500 ms sleep before each pass
        /// after the first. At most nine sleeps, 4.5 s, are spent waiting, besides the work done in
        /// each pass.
        /// </summary>
        private const int InitialErrorClearDelay = 500;

        private const int InitialErrorClearMaxCount = 10;

        /// <summary>
        /// Created in the constructor, but its register handles stay null until
        /// SetCommunicationVarObjects runs at the start of InitializeImplementation. JoystickIo
        /// calls that touch a register must come after that.
        /// </summary>
        private readonly JoystickIo joystickIo;

        /// <summary>
        /// COB-IDs of enabled transmit PDO maps that carry a status register this class decodes.
        /// Filled by InitializeTransmitPdoProccessing and read by RegisterPdoEvents.
        /// </summary>
        private readonly List<uint> cobIdsToRegister = new List<uint>();
        /// <summary>
        /// Raw 32-bit status word and its decoded form. ProcessManufacturerStatus keeps them in
        /// step and compares old against new to decide which change events to raise.
        /// </summary>
        private uint manufacturerStatus;
        private Status status;
        /// <summary>
        /// Bit mask of the axes present, taken from the high byte of object 0x2000 sub 10. When bit
        /// n is set, axis n is visited by the drive-status and reset loops.
        /// </summary>
        private int availableAxes;

        /// <summary>
        /// Per-axis queues that hand status values to AxisStatusChanged subscribers. A value is
        /// queued only while the event has at least one subscriber.
        /// </summary>
        private readonly ThreadSafeQueue<AxisStatus>[] axisStatusQueues = new ThreadSafeQueue<AxisStatus>[8];
        /// <summary>
        /// Last known status per axis. It is written both by PDO reception, which applies the All
        /// mask, and by SDO reads; OnReceiveAxisStatus compares against it to detect changes.
        /// </summary>
        private readonly AxisStatus[] lastAxisStatusArray = new AxisStatus[8];

        /// <summary>
        /// Last-written move profile per axis. SetAxisMoveProfile uses it to skip writes that would
        /// not change the register.
        /// </summary>
        private readonly AxisMoveProfile[] currentAxisMoveProfiles = new AxisMoveProfile[8];

        /// <summary>
        /// Built together by CreateJoystickMapping on first use of JoystickMapping or
        /// MappedAxisCount, then kept for the life of the object.
        /// </summary>
        private Dictionary<ControlMode, JoystickDirectionAxisMappingCollection> joystickMapping;
        private byte[] mappedAxes;

        /// <summary>
        /// Stays at the default (0, 0) until MakeDeviceStateCurrent reads the identity, so
        /// IsHaltSupported and IsDisableAxisSupported report false before then.
        /// </summary>
        private DeviceVersion deviceVersion;

        private bool autoClearInitialErrors;

        /// <summary>
        /// Per-axis manual-reset signals, set by OnReceiveAxisStatus when the Busy bit rises or
        /// falls. ResetDisabledDrives clears them before sending a reset and then waits on them.
        /// </summary>
        private readonly ManualResetEvent[] busyToNotBusyTransition = new ManualResetEvent[8];
        private readonly ManualResetEvent[] notBusyToBusyTransition = new ManualResetEvent[8];
        /// <summary>
        /// Optional per-axis replacements for the default reset write, held as multicast delegates
        /// managed by AddResetDriveFaultHandler and RemoveResetDriveFaultHandler.
        /// </summary>
        private readonly IntHandler[] resetDriveHandlers = new IntHandler[8];

        /// <summary>
        /// Allocates the queues and unsignalled events for all eight axes up front, so later code
        /// can index any axis 0–7 without null checks. No device traffic happens here.
        /// </summary>
        [CLSCompliant(false)]
        public Joystick(IDS301Device dev)
            : base(dev)
        {
            this.joystickIo = new JoystickIo(this, 8);
            for (int ii = 0; ii < 8; ++ii)
            {
                this.axisStatusQueues[ii] = new ThreadSafeQueue<AxisStatus>();
            }

            for (int ii = 0; ii < 8; ++ii)
            {
                this.busyToNotBusyTransition[ii] = new ManualResetEvent(false);
                this.notBusyToBusyTransition[ii] = new ManualResetEvent(false);
            }
        }

        #region CanNode overrides

        /// <summary>
        /// Order matters here: registers are resolved before PDO processors are built from them,
        /// and state is refreshed only after base initialization. IsInitializing is true for the
        /// whole call and is restored by the finally block even when a step throws.
        /// </summary>
        protected override void InitializeImplementation()
        {
            this.IsInitializing = true;
            try
            {
                // Perform any joystick-specific initialization here
                this.joystickIo.SetCommunicationVarObjects();
                this.InitializeTransmitPdoProccessing();

                // finish initializing like every CAN node.
                base.InitializeImplementation();

                this.MakeDeviceStateCurrent();
                this.SetHardwareDeviceState(Ellalin.Metrology.Instrument.Interfaces.Component.HardwareDeviceState.Up);

                // The handler is used only if it implements ICanNodeErrorHandler. The
                // drives-disabled error also needs the concrete CanJoystickErrorHandler, so with
                // any other handler type that error is never raised here.
                ICanNodeErrorHandler canNodeErrorHandler = this.ErrorHandler as ICanNodeErrorHandler;
                var errHandler = canNodeErrorHandler as CanJoystickErrorHandler;
                if (canNodeErrorHandler != null)
                {
                    var clearEStopError = true;
                    var waitForLatchedEstop = true;
                    // Usually runs one pass. clearEStopError starts each pass false and becomes
                    // true only after a user-approved clear, which makes the loop check again
                    // after a 500 ms pause, up to 10 passes. A continue ends the pass and, unless
                    // that flag was set, ends the loop too.
                    for (var i = 0; i < Joystick.InitialErrorClearMaxCount && clearEStopError != false; ++i)
                    {
                        clearEStopError = false;
                        if (i > 0)
                        {
                            Thread.Sleep(Joystick.InitialErrorClearDelay);
                        }

                        // Refreshes the tracked errors before scanning the global active list. If
                        // several active errors share a code, the last one found is kept.
                        canNodeErrorHandler.UpdateErrorStatus();
                        var crashError = default(EllalinErrors.Error);
                        var eStopError = default(EllalinErrors.Error);
                        var latchedEStopError = default(EllalinErrors.Error);
                        var errors = EllalinErrors.ErrorManager.GetActiveErrors();
                        foreach (var error in errors)
                        {
                            if (error.Code == (EllalinErrors.ErrorCode)CanErrorCode.CanJoystickObjectiveCrash)
                            {
                                crashError = error;
                            }

                            if (error.Code == (EllalinErrors.ErrorCode)CanErrorCode.CanJoystickEmergencyStop)
                            {
                                eStopError = error;
                            }

                            if (error.Code == (EllalinErrors.ErrorCode)CanErrorCode.CanJoystickLatchedEmergencyStop)
                            {
                                latchedEStopError = error;
                            }
                        }

                        // Possibly launch a drives disabled error, if there is not a separate error responsible 
                        // for the failed initialization.
                        var disabledDrivesError = default(EllalinErrors.Error);
                        // Drives-disabled is raised only when no crash, e-stop or latched e-stop
                        // is active, so it never stands in for one of those as the cause. The new
                        // error is then looked up in the active list to get an object the clear
                        // helpers can act on.
                        if (errHandler != null && crashError == null && eStopError == null && latchedEStopError == null && this.AnyDriveDisabled())
                        {
                            errHandler.AddDrivesDisabledError();

                            errors = EllalinErrors.ErrorManager.GetActiveErrors();
                            foreach (var error in errors)
                            {
                                if (error.Code == (EllalinErrors.ErrorCode)CanErrorCode.CanJoystickDrivesDisabled)
                                {
                                    disabledDrivesError = error;
                                    break;
                                }
                            }
                        }

                        bool gotUserResponse;

                        // Auto mode clears crash, latched e-stop and disabled drives without
                        // asking. A plain, non-latched e-stop is not cleared in either mode, and
                        // each Clear helper returns at once for a null error.
                        if (this.AutoClearInitialErrors)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Joystick 0x{0:X2} Initialization - Auto Clear Initial Errors", this.NodeId);
                            }

                            this.ClearInitialCrashError(crashError);
                            this.ClearInitialLatchedEStop(latchedEStopError);
                            this.ClearInitialDisabledDrives(disabledDrivesError);
                        }
                        else
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Joystick 0x{0:X2} Initialization - User Prompt Initial Errors", this.NodeId);
                            }

                            // Ask for operator response
                            var eStopResponse = eStopError != null;
                            // A prompt is needed for a crash, or for a latched e-stop when
                            // WaitForLatchedEStop is set. A disabled-drives error on its own sets
                            // neither flag.
                            gotUserResponse = crashError != null || (latchedEStopError != null && this.WaitForLatchedEStop);
                            // With a subscriber, the event is raised at most once per pass, with
                            // e-stop taking precedence. The switch then reads whatever
                            // InitErrorResponse holds; OnInitializeConfirmation sets it to None
                            // before raising, and when the event is not raised the previous value
                            // is read.
                            if (this.InitializeConfirmation != null)
                            {
                                if (eStopResponse)
                                {
                                    this.InitErrorCategory = Joystick.InitializeErrorCategory.EStop;
                                    this.OnInitializeConfirmation(EventArgs.Empty);
                                }
                                else if (gotUserResponse)
                                {
                                    this.InitErrorCategory = Joystick.InitializeErrorCategory.ClearableError;
                                    this.OnInitializeConfirmation(EventArgs.Empty);
                                }

                                switch (this.InitErrorResponse)
                                {
                                    // Ignore ends the loop and skips the blocking waits below.
                                    case Joystick.InitializeErrorResponse.Ignore:
                                        continue;

                                    // With something needing a prompt, this clears everything
                                    // found and schedules another pass to confirm. Otherwise it
                                    // falls through to the waits, which then do nothing.
                                    case Joystick.InitializeErrorResponse.ClearOrContinue:
                                        if (gotUserResponse)
                                        {
                                            this.ClearInitialCrashError(crashError);
                                            this.ClearInitialLatchedEStop(latchedEStopError);
                                            this.ClearInitialDisabledDrives(disabledDrivesError);
                                            clearEStopError = true;
                                            continue;
                                        }

                                        break;

                                    // For any other response: with dialogs suppressed, the loop
                                    // stops without waiting and the device is marked Disabled
                                    // afterwards. Otherwise control falls through to the blocking
                                    // waits.
                                    default:
                                        if (EllalinErrors.ErrorManager.SurpressShowDialog)
                                        {
                                            waitForLatchedEstop = false;
                                            continue;
                                        }

                                        break;
                                }
                            }

                            // Reached with no subscriber, or after a response other than Ignore,
                            // and blocks the initializing thread. For a crash it loops until
                            // WaitForClear returns Continue, refreshing error status after each
                            // other answer. A latched e-stop is waited on once, with a refresh
                            // only on Retry.
                            if (gotUserResponse)
                            {
                                if (crashError != null)
                                {
                                    while (crashError.WaitForClear() != EllalinErrors.RecoveryOption.Continue)
                                    {
                                        canNodeErrorHandler.UpdateErrorStatus();
                                    }
                                }

                                if (latchedEStopError != null && latchedEStopError.WaitForClear() == EllalinErrors.RecoveryOption.Retry)
                                {
                                    canNodeErrorHandler.UpdateErrorStatus();
                                }
                            }
                        }
                    }

                    // Only the suppressed-dialog path clears waitForLatchedEstop, leaving the
                    // device Disabled instead of the Up state set earlier.
                    if (!waitForLatchedEstop)
                    {
                        this.SetHardwareDeviceState(Ellalin.Metrology.Instrument.Interfaces.Component.HardwareDeviceState.Disabled);
                    }
                }
            }
            finally
            {
                this.IsInitializing = false;
            }
        }

        /// <summary>
        /// Refreshes cached state in a fixed order: drop stale processor signals, request every
        /// transmit PDO, wait up to 1000 ms for them to be handled, then read registers directly.
        /// The wait's result is only logged; a timeout does not stop the refresh.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            var sw = new HighResolutionTimer();
            sw.Start();
            this.ClearAllDataProcessorSignals();
            this.RequestAllTransmitPDOs();
            var wasProcessed = this.WaitAllPdoDataProcessed(Joystick.TimeoutResetWaitForNotBusy);
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("MakeDeviceStateCurrent WaitAllPdoDataProcessed returned - {1}, waited for - {0} msec.", wasProcessed, sw.ElapsedMilliseconds);
            }

            // LatchingEStop is true when bit 0 is clear, and the high byte is the available-axis
            // mask. For 0x1F01, LatchingEStop is false and availableAxes is 0x1F, meaning axes 0
            // to 4.
            ushort joystickEnable = this.GetDeviceDictionaryUInt16(0x2000, 10);
            this.LatchingEStop = (joystickEnable & (1 << 0)) == 0;
            this.availableAxes = joystickEnable >> 8;

            // Read device version
            var identity = this.DS301Device.CommunicationProfile.Identity;
            this.deviceVersion = new DeviceVersion(identity.MajorRevisionNumber, identity.MinorRevisionNumber);

            // If the status word does not arrive by PDO, it is read now. manufacturerStatus is set
            // before CurrentStatus reprocesses a fresh SDO value, so StatusChanged fires only if
            // the two reads differ, while per-field events still compare against the previous
            // decoded status. An SDO value of zero is not processed.
            if (!this.joystickIo.ManufacturerStatusRegisterIsTransmitPdoMapped)
            {
                this.manufacturerStatus = this.CommunicationProfile.ManufacturerStatusRegister;
                this.status = this.CurrentStatus;
            }

            // forceIfNotRtr is true, so each axis status is read by SDO unless it arrives by a PDO
            // that allows RTR. Every cached profile is then set to the sentinel.
            for (var axis = Joystick.MinAxisIndex; axis <= Joystick.MaxAxisIndex; axis++)
            {
                this.GetAxisStatus(axis, true, false);
                this.currentAxisMoveProfiles[axis] = (AxisMoveProfile)AxisMoveProfileBogusValue;
            }
        }

        /// <summary>
        /// Passes the control register, found by name, and the status register at its predefined
        /// index, sub 0, to the base class's verification.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            this.VerifyCommunicationVarObject(Joystick.WriteJoystickEnableRegister);
            this.VerifyCommunicationVarObject(PredefinedObjectIndex.ManufacturerStatusRegister, 0);
        }

        /// <summary>
        /// Registers one PDO per collected COB-ID. This depends on InitializeTransmitPdoProccessing
        /// having filled cobIdsToRegister; otherwise nothing is registered.
        /// </summary>
        protected override void RegisterPdoEvents()
        {
            foreach (var cobId in this.cobIdsToRegister)
            {
                var pdo = new Pdo(cobId, 0);
                this.RegisterPdoWithDataProcessorFramework(pdo);
            }
        }

        /// <summary>
        /// Emergency messages for this node ID reach EmergencyMessage subscribers through
        /// OnReceiveEmcyEvent.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
            this.RegisterCanEmcyEvent(
                this.NodeId,
                this.OnReceiveEmcyEvent);
        }

        #endregion

        #region public events and members

        /// <summary>
        /// Bits of the upper 16 bits of the status word. Mask keeps 0xFF80, so the Status
        /// constructor drops JoysticRange, ZStop, CanReceive and ErrorControllerStatusRejectedMove
        /// even when the device sets them.
        /// </summary>
        [Flags]
        public enum JoystickError
        {
            None = 0,

            JoysticRange = 0x0010,

            ZStop = 0x0020,

            CanReceive = 0x0040,

            Crash = 0x0080,

            Joystic1Range = 0x0100,

            Joystic2Range = 0x0200,

            Joystic3Range = 0x0400,

            Home = 0x0800,

            EStop = 0x1000,

            OverVolt = 0x2000,

            UnderVolt = 0x4000,

            WatchdogEeprom = 0x8000,

            ErrorControllerStatusRejectedMove = 0x0008,

            Mask =
                Crash | Joystic1Range | Joystic2Range | Joystic3Range | Home | EStop |
                OverVolt | UnderVolt | WatchdogEeprom,
        }

        /// <summary>
        /// Decoded from the low three bits of the status word's lowest byte through Mask. UNDEFINED
        /// cannot result from that masking, and the raw values 5 to 7 give unnamed enum values.
        /// </summary>
        public enum ControlMode
        {
            [DisplayName("X-Y-Z")]
            XYZ = 0,

            [DisplayName("Pitch-Roll-Z")]
            ZPitchRoll = 1,

            [DisplayName("Theta-Z")]
            ZTheta = 2,

            Zoom = 3,
            Focus = 4,

            Mask = 7,

            UNDEFINED = -1,
        }

        /// <summary>
        /// Bits 4–5 of the status word's lowest byte. With both bits set, the value decodes as
        /// Mask.
        /// </summary>
        public enum ZSpeed
        {
            Fast = 0x00,

            Medium = 0x10,

            Slow = 0x20,

            Mask = 0x30,

            UNDEFINED = -1,
        }

        /// <summary>
        /// Bit 6 of the status word's lowest byte.
        /// </summary>
        public enum RingSpot
        {
            Spot = 0,

            Ring = 1,
        }

        /// <summary>
        /// Bit 7 of the status word's lowest byte; it is changed through the AlignViewIndicator
        /// setter.
        /// </summary>
        public enum ViewAlign
        {
            View = 0,

            Align = 1
        }

        /// <summary>
        ///   Value shared by the axes status and profile registers.
        /// </summary>
        [Flags]
        public enum AxisStatus
        {
            None = 0,
            Enabled = 0x0001,
            Busy = 0x0002,
            InMotion = 0x0004,
            Fault = 0x0008,
            ControlStateBit0 = 0x0010,
            ControlStateBit1 = 0x0020,
            ControlStateBit2 = 0x0040,
            /// <summary>
            /// The control-state field covers bits 4–6 (0x70). AllWithoutMasks leaves this field
            /// out so the remaining flags can be logged on their own.
            /// </summary>
            ControlStateMask = ControlStateBit0 | ControlStateBit1 | ControlStateBit2,
            RelativeMoveMode = 0x0200,
            InPosition = 0x0400,
            Limit = 0x0800,
            HomeError = 0x1000,
            FollowingError = 0x2000,
            Homed = 0x4000,
            Error = 0x8000,
            /// <summary>
            /// All equals 0xFE7F, the mask OnReceiveAxisStatus applies, so bits 0x0080 and 0x0100
            /// of a received word are dropped.
            /// </summary>
            All =
                Enabled | Busy | InMotion | Fault | ControlStateMask | RelativeMoveMode |
                InPosition | Limit | HomeError | FollowingError | Homed | Error,
            AllWithoutMasks =
                Enabled | Busy | InMotion | Fault | RelativeMoveMode | InPosition | Limit | HomeError |
                FollowingError | Homed | Error,
            /// <summary>
            /// Members from here upward lie above 16 bits, and the 16-bit reads in this class never
            /// set them.
            /// </summary>
            AxisAcknowledge = 0x10000,
            ControllerError = 0x20000,
            EncoderEnabled = 0x40000,
            EncoderFault = 0x80000,
            Halt = 0x100000,
            PositionCommandSrcIsCore = 0x200000,
            RegisteredHalt = 0x400000,
            Warning = 0x800000,
            MembershipMask =
                AllWithoutMasks | AxisAcknowledge | ControllerError | EncoderEnabled | EncoderFault | Halt |
                PositionCommandSrcIsCore | RegisteredHalt | Warning,
        }

        /// <summary>
        /// Byte written to each axis profile register. Halt is written but never kept in the cache
        /// by JoystickIo.SetAxisMoveProfile.
        /// </summary>
        public enum AxisMoveProfile : byte
        {
            ResetDrive = 0x00,
            AbsolutePosition = 0x01,
            Velocity = 0x03,
            Home = 0x06,
            Disable = 0x40,
            Halt = 0x80,
            RelativePosition = 0x81,
            Normal = 0x20,
        }

        /// <summary>
        /// Control-state codes in steps of 0x10. OnReceiveAxisStatus only writes them to the trace
        /// log, after masking with ControlStateMask.
        /// </summary>
        public enum AxisStatusControlState
        {
            DriveInitialization = 0x00,
            HomingMode = 0x10,
            AbsoluteProfilePositionMode = 0x20,
            ProfileVelocityMode = 0x30,
            RelativeProfilePositionMode = 0x40,
            DriveDisabled = 0x50,
            AbortMode = 0x60,
            MEMovingPositiveDirection = 0x70,
            MEMovingNegativeDirection = 0x80,
            Mask = 0xF0,
        }

        /// <summary>
        /// Defines the joystick directions.
        /// </summary>
        public enum JoystickDirection
        {
            /// <summary>
            /// Primary X direction.
            /// </summary>
            X1,

            /// <summary>
            /// Primary Y direction.
            /// </summary>
            Y1,

            /// <summary>
            /// Primary Z rotation direction.
            /// </summary>
            Rz1
        }

        /// <summary>
        /// Set by InitializeImplementation just before raising InitializeConfirmation: EStop for a
        /// plain e-stop, ClearableError for a crash or an awaited latched e-stop. The other members
        /// are never assigned in this class.
        /// </summary>
        public enum InitializeErrorCategory
        {
            None,
            EStop,
            ClearableError,
            KeyNotFound,
            NotEnabled
        }

        /// <summary>
        /// The answer a subscriber leaves after InitializeConfirmation. InitializeImplementation
        /// acts specifically on Ignore and ClearOrContinue and treats every other value the same
        /// way.
        /// </summary>
        public enum InitializeErrorResponse
        {
            None,
            ClearOrContinue,
            Ignore,
            AllowInitialize,
            FailInitialize,
            Unhandled
        }

        /// <summary>
        /// Receives the index of the axis being reset.
        /// </summary>
        public delegate void IntHandler(int index);

        public event EventHandler<CanEmcyReceivedEventArgs> EmergencyMessage;

        public event EventHandler<StateChangedEventArgs<Status>> StatusChanged;

        public event EventHandler<StateChangedEventArgs<JoystickError>> ErrorChanged;

        public event EventHandler<StateChangedEventArgs<ControlMode>> ControlModeChanged;

        public event EventHandler<StateChangedEventArgs<ZSpeed>> ZSpeedChanged;

        public event EventHandler<StateChangedEventArgs<bool>> HostControlChanged;

        public event EventHandler<StateChangedEventArgs<bool>> ZStopSetChanged;

        public event EventHandler<StateChangedEventArgs<bool>> InZStopChanged;

        public event EventHandler<StateChangedEventArgs<bool>> ZHomedChanged;

        public event EventHandler<StateChangedEventArgs<bool>> HomingZChanged;

        public event EventHandler<StateChangedEventArgs<bool>> EStopLocalChanged;

        /// <summary>
        /// Raised on a thread-pool thread rather than the receiving thread. The args carry the
        /// axis's queue, from which the subscriber takes the queued values.
        /// </summary>
        public event EventHandler<JoystickAxisStatusEventArgs> AxisStatusChanged;

        /// <summary>
        /// Raised synchronously during initialization; a subscriber answers by setting
        /// InitErrorResponse before returning.
        /// </summary>
        public event EventHandler InitializeConfirmation;

        /// <summary>
        /// The getter reads the cached status. The setter writes only when the cached value
        /// differs, and the getter changes only after the device reports the new state back.
        /// </summary>
        public ViewAlign AlignViewIndicator
        {
            get
            {
                return this.status.ViewAlign;
            }

            set
            {
                if (this.status.ViewAlign == value)
                {
                    return;
                }

                this.joystickIo.SetAlignViewIndicator(value);
            }
        }

        /// <summary>
        /// Read on each start-up pass by InitializeImplementation to choose between clearing errors
        /// silently and prompting.
        /// </summary>
        public bool AutoClearInitialErrors
        {
            get
            {
                return this.autoClearInitialErrors;
            }

            set
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Setting auto clear initial errors: {0}", value);
                }

                this.autoClearInitialErrors = value;
            }
        }

        public Ellalin.Metrology.Instrument.Interfaces.Component.HardwareDeviceCollection HardwareDevices { get; set; }

        /// <summary>
        /// When true, the per-axis SetJoystickEnabled skips the register write and leaves the
        /// cached profile unchanged. The all-axes overload ignores this flag.
        /// </summary>
        public bool IgnoreAxisJoystickEnables { get; set; }

        public InitializeErrorCategory InitErrorCategory { get; private set; }

        public InitializeErrorResponse InitErrorResponse { get; set; }

        /// <summary>
        /// Compares against 5.0 using DeviceVersion's operators: 5.1 and 6.0 pass, while 4.9 fails,
        /// as does the default 0.0 before the identity is read.
        /// </summary>
        public bool IsDisableAxisSupported
        {
            get
            {
                return this.deviceVersion >= Joystick.DisableAxisCommandVersion;
            }
        }

        public bool IsHaltSupported
        {
            get
            {
                return this.deviceVersion >= Joystick.HaltCommandVersion;
            }
        }

        public bool IsInitializing { get; private set; }

        public Dictionary<ControlMode, JoystickDirectionAxisMappingCollection> JoystickMapping
        {
            get
            {
                if (joystickMapping == null)
                {
                    CreateJoystickMapping();
                }

                return joystickMapping;
            }
        }

        public bool LatchingEStop { get; private set; }

        /// <summary>
        /// Always 8 once built, because GetMotionAxisIds returns an eight-entry array on every
        /// path.
        /// </summary>
        public int MappedAxisCount
        {
            get
            {
                if (mappedAxes == null)
                {
                    CreateJoystickMapping();
                }

                return mappedAxes.Length;
            }
        }

        /// <summary>
        /// Uses cached PDO data when the status register is PDO-mapped, and an SDO read otherwise.
        /// </summary>
        public Status CurrentStatus
        {
            get
            {
                return this.GetStatus(false, false);
            }
        }

        public bool WaitForLatchedEStop { get; set; }

        /// <summary>
        /// Handlers stack: each call adds another to the axis's multicast delegate, and
        /// ResetDriveFault then runs all of them instead of the default reset.
        /// </summary>
        public void AddResetDriveFaultHandler(int index, IntHandler handler)
        {
            if (index < Joystick.MinAxisIndex || index > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("index", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            this.resetDriveHandlers[index] = (IntHandler)Delegate.Combine(this.resetDriveHandlers[index], handler);
        }

        /// <summary>
        /// True when every available axis reports Enabled, except axes whose own initialize-fail
        /// error is already tracked; those axes are tolerated.
        /// </summary>
        public bool AllDrivesInitialized()
        {
            var allowedErrors = new List<CanErrorCode>();
            if (this.ErrorTracker != null)
            {
                foreach (var error in this.ErrorTracker.Errors)
                {
                    if (error.ErrorCode >= CanErrorCode.CanJoystickAxisOneInitializeFail && error.ErrorCode <= CanErrorCode.CanJoystickAxisEightInitializeFail)
                    {
                        allowedErrors.Add(error.ErrorCode);
                    }
                }
            }

            var axisErrorCode = CanErrorCode.CanJoystickAxisOneInitializeFail;
            // Three counters advance together: the axis, its bit in availableAxes, and its error
            // code. Axis 0 checks bit 0x01 against CanJoystickAxisOneInitializeFail, and axis 2
            // checks bit 0x04 against the code two enum steps later.
            for (int axis = Joystick.MinAxisIndex, flag = 1; axis <= Joystick.MaxAxisIndex; ++axis, flag <<= 1, ++axisErrorCode)
            {
                if ((this.availableAxes & flag) != 0)
                {
                    // Uses the cached status, with an SDO read only if the status register is not
                    // PDO-mapped.
                    var status = this.GetAxisStatus(axis);
                    if ((status & Joystick.AxisStatus.Enabled) == 0 && !allowedErrors.Contains(axisErrorCode))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} is not initialized - status = 0x{1:X} = {1}", axis, status);
                        }

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns on the first available axis lacking Enabled, and axes missing from availableAxes
        /// are never queried. With availableAxes at 0 it returns false.
        /// </summary>
        public bool AnyDriveDisabled()
        {
            for (int axis = Joystick.MinAxisIndex, flag = 1; axis <= Joystick.MaxAxisIndex; ++axis, flag <<= 1)
            {
                if ((this.availableAxes & flag) != 0)
                {
                    var status = this.GetAxisStatus(axis);
                    if ((status & Joystick.AxisStatus.Enabled) == 0)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} is disabled - status = 0x{1:X} = {1}", axis, status);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes a lingering drives-disabled error once every available axis is enabled again. It
        /// does nothing while any axis is still disabled, or when no tracker or suitable handler
        /// exists.
        /// </summary>
        public void CheckDisabledDrives()
        {
            if (this.ErrorTracker == null)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("CheckDisabledDrives - ErrorTracker is null");
                }

                return;
            }

            var canNodeErrorHandler = this.ErrorHandler as ICanNodeErrorHandler;
            if (canNodeErrorHandler == null)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("CheckDisabledDrives - ErrorHandler does not implement ICanNodeErrorHandler");
                }

                return;
            }

            // Only the first drives-disabled entry is handled. The concrete joystick handler
            // removes it directly with Ok; any other handler is only asked to refresh its status.
            if (!this.AnyDriveDisabled())
            {
                foreach (var error in this.ErrorTracker.Errors)
                {
                    if (error.ErrorCode != CanErrorCode.CanJoystickDrivesDisabled)
                    {
                        continue;
                    }

                    var errHandler = canNodeErrorHandler as CanJoystickErrorHandler;
                    if (errHandler != null)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("CheckDisabledDrives - Removing \"drives disabled\" error");
                        }

                        errHandler.RemoveDrivesDisabledError(EllalinErrors.RecoveryOption.Ok);
                        break;
                    }
                    else
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("CheckDisabledDrives - Updating error status");
                        }

                        canNodeErrorHandler.UpdateErrorStatus();
                        break;
                    }
                }
            }
            else
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("CheckDisabledDrives - One or more axes are still disabled");
                }
            }
        }

        /// <summary>
        ///   Disables the motor controller axis.
        ///   This replaces the CanJoystick DisableAxis command,
        ///   however you should use IsDisableAxisSupported to determine
        ///   if the device dictionary supports this command.
        /// </summary>
        /// <param name="axisIndex"> Index of the axis to disable. (From 0 to 7) </param>
        public void DisableAxis(int axisIndex)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            // This check comes after the range check, so a bad index throws
            // ArgumentOutOfRangeException even on older firmware. The Disable profile is written
            // with force, even when it is already cached.
            if (!this.IsDisableAxisSupported)
            {
                throw new NotSupportedException("Wrong version of the firmware");
            }

            this.SetAxisMoveProfile(axisIndex, AxisMoveProfile.Disable, true);
        }

        /// <summary>
        /// The joystick index must be 0–2, which JoystickIo checks; the value always comes from an
        /// SDO read.
        /// </summary>
        public short GetAxisDeadZone(int joystickIndex)
        {
            return this.joystickIo.GetAxisDeadZone(joystickIndex);
        }

        public float GetAxisDeflection(int joystickIndex)
        {
            return this.joystickIo.GetAxisDeflection(joystickIndex);
        }

        /// <summary>
        /// With force false, this returns the cached value without bus traffic, which may be the
        /// 0xFF sentinel right after MakeDeviceStateCurrent. With force true it reads the register
        /// and caches the result.
        /// </summary>
        public AxisMoveProfile GetAxisMoveProfile(int axisIndex, bool force)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            this.currentAxisMoveProfiles[axisIndex] =
                this.joystickIo.GetAxisMoveProfile(axisIndex, force, this.currentAxisMoveProfiles[axisIndex]);

            return this.currentAxisMoveProfiles[axisIndex];
        }

        public AxisStatus GetAxisStatus(int axisIndex)
        {
            return this.GetAxisStatus(axisIndex, false);
        }

        public AxisStatus GetAxisStatus(int axisIndex, bool forceSdo)
        {
            return this.GetAxisStatus(axisIndex, false, forceSdo);
        }

        /// <summary>
        /// Raw 16-bit value of the control register, read from the device dictionary.
        /// </summary>
        [CLSCompliant(false)]
        public ushort GetJoystickEnable()
        {
            return this.joystickIo.GetJoystickEnable();
        }

        /// <summary>
        /// True if any listed axis is enabled, not only when all are. For [0, 2] the mask is
        /// 0x0005, and a register value of 0x0004 returns true. An empty list gives mask 0 and
        /// returns false, but the register is still read.
        /// </summary>
        public bool GetJoystickEnable(IList<int> axisIndices)
        {
            ushort mask = 0;
            foreach (var axisIndex in axisIndices)
            {
                if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
                {
                    throw new ArgumentOutOfRangeException("axisIndices", string.Format("Each value must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
                }

                mask |= (ushort)(0x0001 << axisIndex);
            }

            ushort value = this.GetJoystickEnable();
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Value: 0x{0:X}; Mask: 0x{1:X}", value, mask);
            }

            return (value & mask) != 0;
        }

        public bool GetJoystickEnable(int axisIndex)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            ushort value = this.GetJoystickEnable();
            ushort mask = (ushort)(0x0001 << axisIndex);
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Value: 0x{0:X}; Mask: 0x{1:X}", value, mask);
            }

            return (value & mask) != 0;
        }

        /// <summary>
        /// Returns the node ID found for an axis position, or 0 for an index outside 0–7. A stored
        /// 0 also means no device was found for that position.
        /// </summary>
        public byte GetMappedAxis(int index)
        {
            if (index < 0 || index >= this.MappedAxisCount)
            {
                return 0;
            }
            else
            {
                return this.mappedAxes[index];
            }
        }

        public Status GetStatus()
        {
            return this.GetStatus(false);
        }

        public Status GetStatus(bool forceSdo)
        {
            return this.GetStatus(false, forceSdo);
        }

        /// <summary>
        ///   Halts the motor. This replaces the CanJoystick HaltAxis command
        ///   however you should also use IsHaltSupported to determine
        ///   if the device dictionary supports this command.
        /// </summary>
        /// <param name="axisIndex"> Motor index to halt. (From 0 to 7) </param>
        public void HaltAxis(int axisIndex)
        {
            // As in DisableAxis, the range is checked before the firmware version. The Halt byte
            // is always written but not kept in the profile cache.
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            if (!this.IsHaltSupported)
            {
                throw new NotSupportedException("Wrong version of the firmware");
            }

            this.SetAxisMoveProfile(axisIndex, AxisMoveProfile.Halt, true);
        }

        /// <summary>
        /// Selects the profile first, writing it only if it differs from the cache, then writes the
        /// target as a 32-bit integer. When the cache already holds that profile, only the target
        /// is written.
        /// </summary>
        public void MoveAxis(int axisIndex, int positionOrDistance, bool absoluteMove)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            var moveProfile = absoluteMove ? AxisMoveProfile.AbsolutePosition : AxisMoveProfile.RelativePosition;
            this.SetAxisMoveProfile(axisIndex, moveProfile, false);

            this.joystickIo.SetAxisTarget(axisIndex, positionOrDistance);
        }

        /// <summary>
        /// Writes the velocity before the profile, the reverse of MoveAxis. A repeated call with
        /// Velocity already cached only rewrites the velocity.
        /// </summary>
        public void MoveAxisAtVelocity(int axisIndex, int velocity)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            this.joystickIo.SetAxisVelocity(axisIndex, velocity);
            this.SetAxisMoveProfile(axisIndex, AxisMoveProfile.Velocity, false);
        }

        /// <summary>
        /// Home is written with force, so repeating the call resends it even when it is cached.
        /// </summary>
        public void MoveAxisToHome(int axisIndex)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            var moveProfile = AxisMoveProfile.Home;
            this.SetAxisMoveProfile(axisIndex, moveProfile, true);
        }

        public void RemoveResetDriveFaultHandler(int index, IntHandler handler)
        {
            if (index < Joystick.MinAxisIndex || index > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("index", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            this.resetDriveHandlers[index] = (IntHandler)Delegate.Remove(this.resetDriveHandlers[index], handler);
        }

        /// <summary>
        /// Writes the clear-error value to the control register, then resets every disabled drive
        /// and waits on each one as ResetDisabledDrives does.
        /// </summary>
        public void ResetCrash()
        {
            this.joystickIo.ClearError();
            this.ResetDisabledDrives();
        }

        /// <summary>
        /// Works in two passes: first it sends a reset to every disabled available axis so they
        /// reset together, then it waits on each in turn. Both signals are reset before each
        /// command, so a transition left from earlier activity cannot satisfy the wait.
        /// </summary>
        public void ResetDisabledDrives()
        {
            int resetAxisBits = 0;

            // Attempt to reset each axis that is disabled
            for (int axis = Joystick.MinAxisIndex, flag = 1; axis <= Joystick.MaxAxisIndex; ++axis, flag <<= 1)
            {
                if ((this.availableAxes & flag) != 0)
                {
                    var status = this.GetAxisStatus(axis);
                    if ((status & Joystick.AxisStatus.Enabled) == 0)
                    {
                        this.busyToNotBusyTransition[axis].Reset();
                        this.notBusyToBusyTransition[axis].Reset();
                        this.ResetDriveFault(axis);
                        resetAxisBits |= flag;
                    }
                }
            }

            // Wait for complete
            for (int axis = Joystick.MinAxisIndex, flag = 1; axis <= Joystick.MaxAxisIndex; ++axis, flag <<= 1)
            {
                // For each reset axis it waits up to 1000 ms for Busy to rise, then up to 1000 ms
                // for Busy to fall; a miss is only logged. Three reset axes can therefore take up
                // to 6 s. The signals come only from PDO-delivered axis status, so without that
                // mapping every wait times out.
                if ((resetAxisBits & flag) != 0)
                {
                    var waitInterval = Joystick.TimeoutResetWaitForBusy;
                    var signaled = this.notBusyToBusyTransition[axis].WaitOne(waitInterval, false);
                    if (!signaled)
                    {
                        log.DebugFormat("Axis index {0} did not go busy within {1} seconds after reset command", axis, waitInterval * 0.001);
                    }
                    else
                    {
                        waitInterval = Joystick.TimeoutResetWaitForNotBusy;
                        signaled = this.busyToNotBusyTransition[axis].WaitOne(waitInterval, false);
                        if (!signaled)
                        {
                            log.DebugFormat("Axis index {0} did not complete reset command within {1} seconds", axis, waitInterval * 0.001);
                        }
                    }
                }
            }
        }

        public void ResetDriveFault(int axisIndex)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            // A registered handler fully replaces the default ResetDrive profile write for that
            // axis.
            if (this.resetDriveHandlers[axisIndex] == null)
            {
                this.SetAxisMoveProfile(axisIndex, AxisMoveProfile.ResetDrive, true);
            }
            else
            {
                this.resetDriveHandlers[axisIndex](axisIndex);
            }
        }

        public void ResetEStop()
        {
            this.joystickIo.ResetEStop();
        }

        /// <summary>
        /// JoystickIo returns the new cache value. That value stays the old one for Halt, or when
        /// no write was needed.
        /// </summary>
        public void SetAxisMoveProfile(int axisIndex, AxisMoveProfile value, bool force)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            this.currentAxisMoveProfiles[axisIndex] =
                this.joystickIo.SetAxisMoveProfile(axisIndex, value, force, this.currentAxisMoveProfiles[axisIndex]);
        }

        /// <summary>
        /// Writes the all-axes control value. On enable, every available axis's cached profile is
        /// marked Velocity through the shared array; on disable the cache is left as it was.
        /// </summary>
        public void SetJoystickEnabled(bool enable)
        {
            this.joystickIo.SetJoystickEnabled(enable, this.currentAxisMoveProfiles, this.availableAxes);
        }

        /// <summary>
        /// Per-axis enable. After an enable that was actually written, JoystickIo returns Velocity
        /// as the new cache value.
        /// </summary>
        public void SetJoystickEnabled(int axisIndex, bool enable)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            this.currentAxisMoveProfiles[axisIndex] =
                this.joystickIo.SetJoystickEnabled(axisIndex, enable, this.currentAxisMoveProfiles[axisIndex]);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Builds the per-mode direction tables from the eight node IDs found by GetMotionAxisIds,
        /// pairing each direction with the node ID at a fixed position. XYZ uses positions 0, 1 and
        /// 2; ZPitchRoll 4, 3 and 2; ZTheta 5 and 2; Zoom 6; Focus 7. Position 2 backs Rz1 in three
        /// modes. The tables are built once, so later changes to HardwareDevices are not seen.
        /// </summary>
        private void CreateJoystickMapping()
        {
            // Either property can trigger the build. Both fields are set together, so any later
            // caller returns here.
            if ((joystickMapping != null) && (mappedAxes != null))
            {
                return;
            }

            mappedAxes = new byte[8];

            joystickMapping = new Dictionary<ControlMode, JoystickDirectionAxisMappingCollection>();

            mappedAxes = this.joystickIo.GetMotionAxisIds();

            // XYZ mode
            var xyzMapping = new JoystickDirectionAxisMappingCollection
                                 {
                                     new JoystickDirectionAxisMapping(JoystickDirection.X1, mappedAxes[0], 0),
                                     new JoystickDirectionAxisMapping(JoystickDirection.Y1, mappedAxes[1], 1),
                                     new JoystickDirectionAxisMapping(JoystickDirection.Rz1, mappedAxes[2], 2)
                                 };
            joystickMapping.Add(ControlMode.XYZ, xyzMapping);

            // Z, pitch, roll
            var zPitchRollMapping = new JoystickDirectionAxisMappingCollection
                                        {
                                            new JoystickDirectionAxisMapping(JoystickDirection.X1, mappedAxes[4], 4),
                                            new JoystickDirectionAxisMapping(JoystickDirection.Y1, mappedAxes[3], 3),
                                            new JoystickDirectionAxisMapping(JoystickDirection.Rz1, mappedAxes[2], 2)
                                        };
            joystickMapping.Add(ControlMode.ZPitchRoll, zPitchRollMapping);

            // Z, theta
            var zThetaMapping = new JoystickDirectionAxisMappingCollection
                                    {
                                        new JoystickDirectionAxisMapping(JoystickDirection.X1, mappedAxes[5], 5),
                                        new JoystickDirectionAxisMapping(JoystickDirection.Rz1, mappedAxes[2], 2)
                                    };
            joystickMapping.Add(ControlMode.ZTheta, zThetaMapping);

            // Zoom
            var zoomMapping = new JoystickDirectionAxisMappingCollection
                                  {
                                      new JoystickDirectionAxisMapping(JoystickDirection.X1, mappedAxes[6], 6)
                                  };
            joystickMapping.Add(ControlMode.Zoom, zoomMapping);

            // Focus
            var focusMapping = new JoystickDirectionAxisMappingCollection
                                   {
                                       new JoystickDirectionAxisMapping(JoystickDirection.X1, mappedAxes[7], 7)
                                   };
            joystickMapping.Add(ControlMode.Focus, focusMapping);
        }

        /// <summary>
        /// Returns the axis "individual" status register.
        /// </summary>
        /// <param name="axisIndex">Index corresponding to the axis to retrieve status from.</param>
        /// <param name="forceIfNotRtr">If true, and if the status is not updated by RTR,
        /// also performs an SDO request (but only if the register is transmit-PDO-mapped).</param>
        /// <param name="forceSdo">If true, always sends an SDO request, regardless of maps.
        /// Overrides "forceIfNotRtr".</param>
        /// <returns>The axis status.</returns>
        private AxisStatus GetAxisStatus(int axisIndex, bool forceIfNotRtr, bool forceSdo)
        {
            if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
            {
                throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
            }

            // When no SDO read is made, JoystickIo returns the passed-in cache value unchanged, so
            // the array entry keeps its previous value.
            this.lastAxisStatusArray[axisIndex] = this.joystickIo.GetAxisStatus(axisIndex, forceIfNotRtr, forceSdo, this.lastAxisStatusArray[axisIndex]);
            return this.lastAxisStatusArray[axisIndex];
        }

        /// <summary>
        /// Retrieves the XY-joystick status.
        /// </summary>
        /// <param name="forceIfNotRtr">If true, and if the axis status is not updated by RTR,
        /// also performs an SDO request (but only if the register is transmit-PDO-mapped).</param>
        /// <param name="forceSdo">If true, always sends an SDO request, regardless of maps.
        /// Overrides "forceIfNotRtr".</param>
        /// <returns>The XY-joystick status.</returns>
        private Status GetStatus(bool forceIfNotRtr, bool forceSdo)
        {
            // A zero result means either that no SDO read was made, with the PDO handler keeping
            // status current, or that the device reported all zeros. In both cases status is not
            // reprocessed and the cached value is returned.
            var manufacturerStatus = this.joystickIo.GetStatus(forceIfNotRtr, forceSdo);
            if (manufacturerStatus != 0)
            {
                try
                {
                    this.ProcessManufacturerStatus(manufacturerStatus);
                }
                catch (Exception e)
                {
                    if (log.IsDebugEnabled)
                    {
                        var msg = ExceptionFormatter.FormatDescription("Error reading Manufacturer Status value:", e);
                        log.Debug(msg);
                    }

                    throw;
                }
            }

            return this.status;
        }

        /// <summary>
        /// Rebuilds the PDO-to-handler wiring from the dictionary. Both collections are cleared
        /// first so that reinitializing does not duplicate entries, and the register handles from
        /// SetCommunicationVarObjects are needed.
        /// </summary>
        private void InitializeTransmitPdoProccessing()
        {
            this.InnerTransmitPdoDataProcessors.Clear();
            this.cobIdsToRegister.Clear();

            foreach (PdoMap pdoMap in this.Dictionary.TransmitPdoMaps)
            {
                if (!pdoMap.IsEnabled)
                {
                    continue;
                }

                var pdoVarObjects = pdoMap.PdoVarObjects;
                foreach (var pdoVarObject in pdoVarObjects)
                {
                    PdoDataProcessor pdoDataProcessor = null;

                    if (this.joystickIo.IsManufacturerStatusRegister(pdoVarObject.MappedObject))
                    {
                        pdoDataProcessor = new PdoDataProcessor(pdoVarObject, this.OnReceiveManufacturerStatus);
                    }

                    // IsAxisStatusRegister already checks all eight registers, so each iteration
                    // gives the same answer. A matching object gets the axis-status handler.
                    for (int index = Joystick.MinAxisIndex; index <= Joystick.MaxAxisIndex; ++index)
                    {
                        if (this.joystickIo.IsAxisStatusRegister(pdoVarObject.MappedObject))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, this.OnReceiveAxisStatus);
                        }
                    }

                    // A map's COB-ID is recorded once, however many decoded objects it carries,
                    // and maps that carry none are not registered.
                    if (pdoDataProcessor != null && !this.InnerTransmitPdoDataProcessors.Contains(pdoDataProcessor))
                    {
                        this.InnerTransmitPdoDataProcessors.Add(pdoDataProcessor);
                        if (!this.cobIdsToRegister.Contains(pdoMap.CobId))
                        {
                            this.cobIdsToRegister.Add(pdoMap.CobId);
                        }
                    }
                }
            }
        }

        private void OnReceiveAxisStatus(object sender, DataProcessorEventArgs e)
        {
            // The offset from 0x2010 gives the axis index: a status at 0x2013 sub 5 is axis 3.
            // Only objects that matched an axis status register are wired to this handler.
            var axisIndex = e.Object.MappedObject.Index - Joystick.AxisStatusIndex0.Index;
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("OnReceiveAxisStatus - IDString: {0}; Axis Index: {1}", this.DeviceIdString, axisIndex);
            }

            var data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            // Returns without any change when no data can be extracted.
            if (data == null)
            {
                return;
            }

            // Only the first two bytes are read. For example, 0x0583 masked with 0xFE7F gives
            // 0x0403, which is Enabled | Busy | InPosition, and bits 0x0100 and 0x0080 are
            // dropped.
            var intValue = BitConverter.ToUInt16(data, 0);

            // Need to ensure that the values used for comparison below
            // are masked before being assigned to the enum.  Otherwise, the values don't
            // match, and the interesting parts of the status get lost.
            var value = (AxisStatus)(intValue & (int)AxisStatus.All);
            if (log.IsTraceEnabled)
            {
                log.TraceFormat("OnReceiveAxisStatus - Axis Index: {0}; Int Value: {1:X}; Status: {2}; Control State: {3}", axisIndex, intValue, (AxisStatus)(intValue & (int)AxisStatus.AllWithoutMasks), (AxisStatusControlState)(intValue & (int)AxisStatus.ControlStateMask));
            }

            // An unchanged status raises nothing and leaves the busy signals alone.
            if (this.lastAxisStatusArray[axisIndex] == value)
            {
                return;
            }

            // Only a change in the Busy bit sets a signal: a rise sets notBusyToBusy and a fall
            // sets busyToNotBusy. They stay set until ResetDisabledDrives resets them.
            if ((this.lastAxisStatusArray[axisIndex] & AxisStatus.Busy) != (value & AxisStatus.Busy))
            {
                if ((value & AxisStatus.Busy) == AxisStatus.Busy)
                {
                    this.notBusyToBusyTransition[axisIndex].Set();
                }
                else
                {
                    this.busyToNotBusyTransition[axisIndex].Set();
                }
            }

            // The cache is updated before the subscriber check, so GetAxisStatus sees the new
            // value even when nobody listens.
            this.lastAxisStatusArray[axisIndex] = value;

            // With no subscribers nothing is queued, so values are not left in the queue unread.
            if (this.AxisStatusChanged == null)
            {
                return;
            }

            // queue the value for use by whatever listens to the event.
            this.axisStatusQueues[axisIndex].Enqueue(value);

            // create a copy of the event args that has a ref to the result queue.
            var copyArgs =
                new JoystickAxisStatusEventArgs(
                    axisIndex,
                    this.axisStatusQueues[axisIndex]);

            // send the event
            ThreadPool.QueueUserWorkItem(
                o =>
                    {
                        // Runs on a pool thread; an exception from a subscriber is logged here
                        // instead of escaping that thread.
                        try
                        {
                            this.OnAxisStatusChanged(copyArgs);
                        }
                        catch(Exception ex)
                        {
                            string msg = ExceptionFormatter.FormatDescription("Unhandled exception in AxisStatusChanged event", ex);
                            log.Error(msg, ex);
                        }
                    });
        }

        private void OnReceiveEmcyEvent(object sender, CanEmcyReceivedEventArgs e)
        {
            this.OnEmergencyMessage(e);
        }

        /// <summary>
        /// Decodes the first four bytes of the PDO payload as the 32-bit status word.
        /// </summary>
        private void OnReceiveManufacturerStatus(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("OnReceiveManufacturerStatus - IDString: {0}", this.DeviceIdString);
            }

            var data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data == null)
            {
                return;
            }

            this.ProcessManufacturerStatus(BitConverter.ToUInt32(data, 0));
        }

        /// <summary>
        /// Replaces the raw and decoded status before any event fires. It then raises StatusChanged
        /// if the raw word changed, and one field event for each changed decoded field in a fixed
        /// order, all on the calling thread. Changes to Calibration, EField, RingSpot or ViewAlign
        /// raise no field event of their own.
        /// </summary>
        private void ProcessManufacturerStatus(uint value)
        {
            var oldValue = this.status;

            var oldManufacturerStatus = this.manufacturerStatus;
            this.manufacturerStatus = value;
            this.status = new Status(this.manufacturerStatus);

            if (oldManufacturerStatus != this.manufacturerStatus)
            {
                var statusArgs = new StateChangedEventArgs<Status>(this.status);
                this.OnStatusChanged(statusArgs);
            }

            if (oldValue.Errors != this.status.Errors)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status Error Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.Errors,
                        this.status.Errors);
                }

                var errorArgs = new StateChangedEventArgs<JoystickError>(this.status.Errors);
                this.OnErrorChanged(errorArgs);
            }

            if (oldValue.ControlMode != this.status.ControlMode)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status Control Mode Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.ControlMode,
                        this.status.ControlMode);
                }

                var cmArgs = new StateChangedEventArgs<ControlMode>(this.status.ControlMode);
                this.OnControlModeChanged(cmArgs);
            }

            if (oldValue.ZSpeed != this.status.ZSpeed)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status Z Speed Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.ZSpeed,
                        this.status.ZSpeed);
                }

                var args = new StateChangedEventArgs<ZSpeed>(this.status.ZSpeed);
                this.OnZSpeedChanged(args);
            }

            if (oldValue.HostControl != this.status.HostControl)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status Host Control Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.HostControl,
                        this.status.HostControl);
                }

                var args = new StateChangedEventArgs<bool>(this.status.HostControl);
                this.OnHostControlChanged(args);
            }

            if (oldValue.ZStopSet != this.status.ZStopSet)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status Z-Stop Set Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.ZStopSet,
                        this.status.ZStopSet);
                }

                var args = new StateChangedEventArgs<bool>(this.status.ZStopSet);
                this.OnZStopSetChanged(args);
            }

            if (oldValue.InZStop != this.status.InZStop)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status In Z-Stop Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.InZStop,
                        this.status.InZStop);
                }

                var args = new StateChangedEventArgs<bool>(this.status.InZStop);
                this.OnInZStopChanged(args);
            }

            if (oldValue.ZHomed != this.status.ZHomed)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status Z Homed Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.ZHomed,
                        this.status.ZHomed);
                }

                var args = new StateChangedEventArgs<bool>(this.status.ZHomed);
                this.OnZHomedChanged(args);
            }

            // HomingZChanged is raised for a change in JoystickDeflected, which is bit 0 of the
            // status byte.
            if (oldValue.JoystickDeflected != this.status.JoystickDeflected)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status Homing Z Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.JoystickDeflected,
                        this.status.JoystickDeflected);
                }

                var args = new StateChangedEventArgs<bool>(this.status.JoystickDeflected);
                this.OnHomingZChanged(args);
            }

            if (oldValue.EStopLocal != this.status.EStopLocal)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(
                        "Status E-Stop Local Changed\n\tOld: {0}\n\tNew: {1}",
                        oldValue.EStopLocal,
                        this.status.EStopLocal);
                }

                var args = new StateChangedEventArgs<bool>(this.status.EStopLocal);
                this.OnEStopLocalChanged(args);
            }
        }

        /// <summary>
        /// A null error means no crash was found, so nothing is sent. Otherwise this runs the full
        /// ResetCrash, including its waits on disabled drives.
        /// </summary>
        private void ClearInitialCrashError(EllalinErrors.Error error)
        {
            if (error == null)
            {
                return;
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Joystick 0x{0:X2} Initialization - Clearing crash error", this.NodeId);
            }

            this.ResetCrash();
        }

        /// <summary>
        /// Writes the e-stop reset value to the control register only when a latched e-stop was
        /// found.
        /// </summary>
        private void ClearInitialLatchedEStop(EllalinErrors.Error error)
        {
            if (error == null)
            {
                return;
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Joystick 0x{0:X2} Initialization - Clearing latched e-stop", this.NodeId);
            }

            this.ResetEStop();
        }

        /// <summary>
        /// Uses ResetDisabledDrives, which can block for up to 2 s per disabled axis.
        /// </summary>
        private void ClearInitialDisabledDrives(EllalinErrors.Error error)
        {
            if (error == null)
            {
                return;
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Joystick 0x{0:X2} Initialization - Enabling disabled drives", this.NodeId);
            }

            this.ResetDisabledDrives();
        }

        #endregion

        #region event methods

        /// <summary>
        ///   Raises the EmergencyMessage event.
        /// </summary>
        /// <param name="e"> The event data. </param>
        protected void OnEmergencyMessage(CanEmcyReceivedEventArgs e)
        {
            if (this.EmergencyMessage != null)
            {
                this.EmergencyMessage(this, e);
            }
        }

        /// <summary>
        ///   Raise the StatusChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;Status&gt; that contains the event data. </param>
        protected virtual void OnStatusChanged(StateChangedEventArgs<Status> e)
        {
            if (this.StatusChanged != null)
            {
                this.StatusChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the ErrorChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;JoystickError&gt; that contains the event data. </param>
        protected virtual void OnErrorChanged(StateChangedEventArgs<JoystickError> e)
        {
            if (this.ErrorChanged != null)
            {
                this.ErrorChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the ControlModeChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;ControlMode&gt; that contains the event data. </param>
        protected virtual void OnControlModeChanged(StateChangedEventArgs<ControlMode> e)
        {
            if (this.ControlModeChanged != null)
            {
                this.ControlModeChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the ZSpeedChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;ZSpeed&gt; that contains the event data. </param>
        protected virtual void OnZSpeedChanged(StateChangedEventArgs<ZSpeed> e)
        {
            if (this.ZSpeedChanged != null)
            {
                this.ZSpeedChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the HostControlChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;bool&gt; that contains the event data. </param>
        protected virtual void OnHostControlChanged(StateChangedEventArgs<bool> e)
        {
            if (this.HostControlChanged != null)
            {
                this.HostControlChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the ZStopSetChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;bool&gt; that contains the event data. </param>
        protected virtual void OnZStopSetChanged(StateChangedEventArgs<bool> e)
        {
            if (this.ZStopSetChanged != null)
            {
                this.ZStopSetChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the InZStopChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;bool&gt; that contains the event data. </param>
        protected virtual void OnInZStopChanged(StateChangedEventArgs<bool> e)
        {
            if (this.InZStopChanged != null)
            {
                this.InZStopChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the ZHomedChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;bool&gt; that contains the event data. </param>
        protected virtual void OnZHomedChanged(StateChangedEventArgs<bool> e)
        {
            if (this.ZHomedChanged != null)
            {
                this.ZHomedChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the HomingZChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;bool&gt; that contains the event data. </param>
        protected virtual void OnHomingZChanged(StateChangedEventArgs<bool> e)
        {
            if (this.HomingZChanged != null)
            {
                this.HomingZChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the EStopLocalChanged event.
        /// </summary>
        /// <param name="e"> An StateChangedEventArgs&lt;bool&gt; that contains the event data. </param>
        protected virtual void OnEStopLocalChanged(StateChangedEventArgs<bool> e)
        {
            if (this.EStopLocalChanged != null)
            {
                this.EStopLocalChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the AxisStatusChanged event.
        /// </summary>
        /// <param name="e"> A JoystickAxisStatusEventArgs that contains the event data. </param>
        protected virtual void OnAxisStatusChanged(JoystickAxisStatusEventArgs e)
        {
            // Called from the pool thread queued in OnReceiveAxisStatus, so subscribers may have
            // changed between queueing and this check.
            if (this.AxisStatusChanged != null)
            {
                this.AxisStatusChanged(this, e);
            }
        }

        /// <summary>
        ///   Raise the InitializeConfirmation event.
        /// </summary>
        /// <param name="e"> An EventArgs that contains the event data. </param>
        protected virtual void OnInitializeConfirmation(EventArgs e)
        {
            // Resets the answer to None first, so if a subscriber sets nothing the caller reads
            // None rather than an answer from an earlier pass.
            this.InitErrorResponse = InitializeErrorResponse.None;
            if (this.InitializeConfirmation != null)
            {
                this.InitializeConfirmation(this, e);
            }
        }

        #endregion

        #region structs

        /// <summary>
        /// Immutable decoding of the 32-bit status word: the lowest byte gives mode, speed,
        /// ring/spot and view/align; the next byte holds eight flags; the upper 16 bits hold
        /// errors.
        /// </summary>
        public struct Status
        {
            public readonly JoystickError Errors;
            public readonly ControlMode ControlMode;
            public readonly ZSpeed ZSpeed;
            public readonly bool HostControl;
            public readonly bool ZStopSet;
            public readonly bool InZStop;
            public readonly bool ZHomed;
            public readonly bool JoystickDeflected;
            public readonly bool EField;
            public readonly bool Calibration;
            public readonly bool EStopLocal;
            public readonly RingSpot RingSpot;
            public readonly ViewAlign ViewAlign;

            [CLSCompliant(false)]
            public Status(uint value)
            {
                // Despite its name, upperByte holds bits 0–7. For example, 0x00801042 gives
                // upperByte 0x42, statusByte 0x10 and errorWord 0x0080. That decodes to Errors
                // Crash, ZHomed true, ControlMode ZTheta (0x42 & 7 = 2), ZSpeed Fast (0x42 & 0x30
                // = 0), RingSpot Ring and ViewAlign View.
                var upperByte = (byte)value;
                var statusByte = (byte)(value >> 8);
                var errorWord = (ushort)(value >> 16);

                this.Errors = (JoystickError)(errorWord & (ushort)JoystickError.Mask);

                this.JoystickDeflected = ((statusByte & 0x01) != 0);
                this.EStopLocal = ((statusByte & 0x02) != 0);
                this.Calibration = ((statusByte & 0x04) != 0);
                this.EField = ((statusByte & 0x08) != 0);
                this.ZHomed = ((statusByte & 0x10) != 0);
                this.InZStop = ((statusByte & 0x20) != 0);
                this.ZStopSet = ((statusByte & 0x40) != 0);
                this.HostControl = ((statusByte & 0x80) != 0);

                this.ControlMode = (ControlMode)(upperByte & (byte)ControlMode.Mask);
                this.ZSpeed = (ZSpeed)(upperByte & (byte)ZSpeed.Mask);
                this.RingSpot = (RingSpot)((upperByte & 0x40) >> 6);
                this.ViewAlign = (ViewAlign)((upperByte & 0x80) >> 7);
            }

            /// <summary>
            /// A 16-bit value leaves the error word at zero, so Errors is always None.
            /// </summary>
            [CLSCompliant(false)]
            public Status(ushort value)
                : this((uint)value)
            {
            }
        }

        /// <summary>
        /// Defines a joystick direction mapping.
        /// </summary>
        public struct JoystickDirectionAxisMapping
        {
            public readonly JoystickDirection Direction;

            /// <summary>
            /// Node ID that GetMotionAxisIds found for this position, or 0 if it found none.
            /// </summary>
            public readonly byte Axis;

            /// <summary>
            /// Position 0–7 in the mapped-axis table that Axis was taken from.
            /// </summary>
            public readonly int AxisIndex;

            public JoystickDirectionAxisMapping(JoystickDirection direction, byte axis, int axisIndex)
            {
                Direction = direction;
                Axis = axis;
                AxisIndex = axisIndex;
            }
        }

        /// <summary>
        /// Major/minor pair ordered by major first, then minor, so (5, 1) &gt; (5, 0) &gt; (4, 9).
        /// </summary>
        private struct DeviceVersion : IComparable<DeviceVersion>
        {
            private readonly int major;

            private readonly int minor;

            public DeviceVersion(int major, int minor)
            {
                this.major = major;
                this.minor = minor;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                // Equality goes through CompareTo, and GetHashCode hashes the "major - minor"
                // text, so equal versions hash alike.
                return obj is DeviceVersion && this.CompareTo((DeviceVersion)obj) == 0;
            }

            public override string ToString()
            {
                return string.Format("{0} - {1}", this.major, this.minor);
            }

            public override int GetHashCode()
            {
                return this.ToString().GetHashCode();
            }

            public int CompareTo(DeviceVersion other)
            {
                if (this.major > other.major || (this.major == other.major && this.minor > other.minor))
                {
                    return 1;
                }

                if (this.major < other.major || (this.major == other.major && this.minor < other.minor))
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Each operator takes its left side as IComparable&lt;DeviceVersion&gt;, so a
            /// DeviceVersion on the left is boxed and compared through CompareTo.
            /// </summary>
            public static bool operator ==(IComparable<DeviceVersion> a, DeviceVersion b)
            {
                return a.CompareTo(b) == 0;
            }

            public static bool operator !=(IComparable<DeviceVersion> a, DeviceVersion b)
            {
                return a.CompareTo(b) != 0;
            }

            public static bool operator >(IComparable<DeviceVersion> a, DeviceVersion b)
            {
                return a.CompareTo(b) > 0;
            }

            public static bool operator <(IComparable<DeviceVersion> a, DeviceVersion b)
            {
                return a.CompareTo(b) < 0;
            }

            public static bool operator >=(IComparable<DeviceVersion> a, DeviceVersion b)
            {
                return a.CompareTo(b) >= 0;
            }

            public static bool operator <=(IComparable<DeviceVersion> a, DeviceVersion b)
            {
                return a.CompareTo(b) <= 0;
            }
        }

        #endregion

        /// <summary>
        /// Resolves register handles once and performs the reads and writes. Callers pass in cache
        /// values and get the updated ones back, so the caches themselves stay in Joystick.
        /// </summary>
        private class JoystickIo
        {
            private readonly Joystick outer;
            private readonly CommunicationVarObject[] cvoAxisMoveDestinationRegister;
            private readonly CommunicationVarObject[] cvoAxisMoveVelocityRegister;

            private readonly CommunicationVarObject[] cvoAxisProfileRegister;
            private readonly CommunicationVarObject[] cvoAxisStatusRegister;
            private CommunicationVarObject cvoManufacturerStatusRegister;

            private CommunicationVarObject cvoWriteJoystickEnableRegister;

            /// <summary>
            /// axisCount sizes the register arrays; Joystick passes 8, matching the 0–7 range that
            /// every method checks.
            /// </summary>
            public JoystickIo(Joystick outer, int axisCount)
            {
                this.outer = outer;
                this.cvoAxisStatusRegister = new CommunicationVarObject[axisCount];
                this.cvoAxisProfileRegister = new CommunicationVarObject[axisCount];
                this.cvoAxisMoveDestinationRegister = new CommunicationVarObject[axisCount];
                this.cvoAxisMoveVelocityRegister = new CommunicationVarObject[axisCount];
            }

            /// <summary>
            /// Requires SetCommunicationVarObjects to have run first.
            /// </summary>
            public bool ManufacturerStatusRegisterIsTransmitPdoMapped
            {
                get
                {
                    return this.cvoManufacturerStatusRegister.IsTransmitPdoMapped;
                }
            }

            /// <summary>
            /// Writes the fixed value 0x2000 to the control register as a 16-bit word.
            /// </summary>
            public void ClearError()
            {
                var value = 0x2000;
                var valueAsBytes = BitConverter.GetBytes((ushort)value);
                this.outer.SetDeviceDictionaryValue(
                    this.cvoWriteJoystickEnableRegister,
                    valueAsBytes);
            }

            public short GetAxisDeadZone(int joystickIndex)
            {
                if (joystickIndex < Joystick.MinJoystickIndex || joystickIndex > Joystick.MaxJoystickIndex)
                {
                    throw new ArgumentOutOfRangeException("joystickIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinJoystickIndex, Joystick.MaxJoystickIndex));
                }

                var ddl = this.outer.Dictionary.CommunicationVarObjects;
                // The index is 0x2002 plus the joystick index, sub 2. The object is validated as a
                // readable signed 16-bit value before the SDO read.
                var cvo = ddl.GetCommunicationObjectByIndex(Joystick.DeadZoneIndex0.Index + joystickIndex, Joystick.DeadZoneIndex0.SubIndex);
                CanNode.ValidateReadCommunicationVarObject(cvo, Dio.Integer16, "GetDeadZone");
                // A failed read is logged at info level and then rethrown unchanged.
                try
                {
                    var sdo = this.outer.SdoRead(cvo.Index, cvo.SubIndex, cvo.Size);
                    return BitConverter.ToInt16(sdo.Data, 0);
                }
                catch (Exception e)
                {
                    if (Joystick.log.IsInfoEnabled)
                    {
                        var msg = ExceptionFormatter.FormatDescription(
                            "Error reading Dead Zone value for joystick " + joystickIndex + ":",
                            e);
                        Joystick.log.Info(msg);
                    }

                    throw;
                }
            }

            public AxisMoveProfile GetAxisMoveProfile(int axisIndex, bool force, AxisMoveProfile current)
            {
                if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
                {
                    throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
                }

                // Without force there is no bus traffic, and the caller's cached value is
                // returned.
                if (force)
                {
                    var value = this.outer.GetDeviceDictionaryByte(this.cvoAxisProfileRegister[axisIndex]);
                    return (AxisMoveProfile)value;
                }

                return current;
            }

            public AxisStatus GetAxisStatus(int axisIndex, bool forceIfNotRtr, bool forceSdo, AxisStatus current)
            {
                if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
                {
                    throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
                }

                var cvo = this.cvoAxisStatusRegister[axisIndex];
                // SDO is used when the register has no PDO mapping, when forceIfNotRtr is set and
                // the mapping cannot be polled by RTR, or always when forceSdo is set. Otherwise
                // the cached value is returned as given.
                if (!cvo.IsTransmitPdoMapped || (forceIfNotRtr && !cvo.IsTransmitPdoRtrAllowed) || forceSdo)
                {
                    try
                    {
                        var sdo = this.outer.SdoRead(cvo.Index, cvo.SubIndex, cvo.Size);
                        var value = BitConverter.ToUInt16(sdo.Data, 0);
                        // Stored as the full 16-bit value, without the All mask that PDO reception
                        // applies.
                        current = (AxisStatus)value;
                    }
                    catch (Exception e)
                    {
                        if (Joystick.log.IsInfoEnabled)
                        {
                            var msg = ExceptionFormatter.FormatDescription(
                                "Error reading Axis Status value for axis " + axisIndex + ":",
                                e);
                            Joystick.log.Info(msg);
                        }

                        throw;
                    }
                }

                return current;
            }

            public float GetAxisDeflection(int joystickIndex)
            {
                if (joystickIndex < Joystick.MinJoystickIndex || joystickIndex > Joystick.MaxJoystickIndex)
                {
                    throw new ArgumentOutOfRangeException("joystickIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinJoystickIndex, Joystick.MaxJoystickIndex));
                }

                var ddl = this.outer.Dictionary.CommunicationVarObjects;
                var cvo = ddl.GetCommunicationObjectByIndex(Joystick.DeflectionIndex0.Index + joystickIndex, Joystick.DeflectionIndex0.SubIndex);
                // Validated as Unsigned32, but its four bytes are decoded as a float.
                CanNode.ValidateReadCommunicationVarObject(cvo, Dio.Unsigned32, "GetDeflection");
                try
                {
                    var sdo = this.outer.SdoRead(cvo.Index, cvo.SubIndex, cvo.Size);
                    return BitConverter.ToSingle(sdo.Data, 0);
                }
                catch (Exception e)
                {
                    if (Joystick.log.IsInfoEnabled)
                    {
                        var msg = ExceptionFormatter.FormatDescription(
                            "Error reading Deflection value for joystick " + joystickIndex + ":",
                            e);
                        Joystick.log.Info(msg);
                    }

                    throw;
                }
            }

            public ushort GetJoystickEnable()
            {
                return this.outer.GetDeviceDictionaryUInt16(cvoWriteJoystickEnableRegister);
            }

            /// <summary>
            /// Finds, for each axis position, the node ID of the device that receives this node's
            /// velocity PDO for that axis. The result always has eight entries, with 0 wherever
            /// nothing matched; each early exit returns all zeros.
            /// </summary>
            public byte[] GetMotionAxisIds()
            {
                // return value
                var nodeIds = new byte[8];

                // get the hardware device collection
                if (outer.HardwareDevices == null)
                {
                    if (Joystick.log.IsDebugEnabled)
                    {
                        Joystick.log.Debug("GetMotionAxisIds - No hardware devices to search");
                    }

                    return nodeIds;
                }

                // look for the transmit PDOs of this node that map the AxisMoveVelocity registers.
                var cobIds =
                    (from map in this.outer.Dictionary.TransmitPdoMaps
                     where map.IsEnabled
                     from pvo in map.PdoVarObjects
                     where pvo.MappedObject.Index >= 0x2010 &&
                           pvo.MappedObject.Index <= 0x2017 &&
                           pvo.MappedObject.SubIndex == 2
                     select new { CobId = map.CobId & 0x1FFFFFFF, Index = pvo.MappedObject.Index - 0x2010 }).ToArray();

                // The query above pairs each COB-ID with an axis position, masking the COB-ID to
                // its low 29 bits to drop the CANopen flag bits. A velocity object at 0x2013 sub 2
                // in a map with COB-ID 0x283 yields (0x283, 3).
                if (cobIds.Length == 0)
                {
                    if (Joystick.log.IsDebugEnabled)
                    {
                        Joystick.log.Debug("GetMotionAxisIds - Failed to find any velocity transmit PDOs");
                    }

                    return nodeIds;
                }

                // find the devices whose receive PDOs use those COBID values.
                var hwItems =
                    from device in this.outer.HardwareDevices.Cast<Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice>()
                    let ds301 = device as IDS301Device
                    where ds301 != null
                    from map in ds301.Dictionary.ReceivePdoMaps
                    where map.IsEnabled
                    from cobId in cobIds
                    where cobId.CobId == (map.CobId & 0x1FFFFFFF)
                    select new
                    {
                        CobId = cobId.CobId,
                        Index = cobId.Index,
                        NodeId = ds301.NodeId
                    };

                // hwItems matches those COB-IDs against the enabled receive PDO maps of every
                // DS301 device in HardwareDevices. Grouping by axis position collects every device
                // listening for that axis's PDO, and the queries run only at ToArray below.
                var groupedIndices = from item in hwItems
                                     group item by item.Index
                                         into grp
                                         orderby grp.Key
                                         select grp;

                var groupCountArray = groupedIndices.ToArray();
                if (groupCountArray.Length == 0)
                {
                    if (Joystick.log.IsDebugEnabled)
                    {
                        var temp = new StringBuilder();
                        foreach (var item in cobIds)
                        {
                            if (temp.Length > 0)
                            {
                                temp.Append(", ");
                            }

                            temp.AppendFormat("0x{0:X}", item.CobId);
                        }

                        Joystick.log.DebugFormat("GetMotionAxisIds - Failed to find devices that use receive PDO COBID values of {0}", temp);
                    }

                    return nodeIds;
                }

                // sanity check the results to see if someone mucked about with the configuration
                // files/database or where not using a jx joystick (wise to be prepared for this)
                foreach (var group in groupCountArray)
                {
                    // With one listener, its node ID is taken. With several, the first is taken,
                    // and a log entry is written only when their node IDs disagree: 0x12 and 0x12
                    // pass silently, while 0x12 and 0x13 are logged and 0x12 is kept.
                    int count = group.Count();
                    if (count == 1)
                    {
                        // this is where we want it to be
                        nodeIds[group.Key] = group.First().NodeId;
                    }
                    else if (count > 1)
                    {
                        // allow multiple (hack - for Z translation fix), but warn in the log
                        var value = group.First().NodeId;

                        var different = group.All(x => x.NodeId == value) == false;
                        if (different && Joystick.log.IsDebugEnabled)
                        {
                            var temp = new StringBuilder();
                            foreach (int item in from x in @group select x.NodeId)
                            {
                                if (temp.Length > 0)
                                {
                                    temp.Append(", ");
                                }

                                temp.AppendFormat("0x{0:X}", item);
                            }

                            Joystick.log.DebugFormat("GetMotionAxisIds - Multiple devices ({0}) use receive PDO COBID values of {1}", temp, group.First().CobId);
                        }

                        nodeIds[group.Key] = value;
                    }
                }

                return nodeIds;
            }

            /// <summary>
            /// Returns 0 when no SDO read is made, which callers cannot tell apart from a device
            /// value of 0.
            /// </summary>
            public uint GetStatus(bool forceIfNotRtr, bool forceSdo)
            {
                uint intValue = 0;

                var cvo = this.cvoManufacturerStatusRegister;
                if (!cvo.IsTransmitPdoMapped || (forceIfNotRtr && !cvo.IsTransmitPdoRtrAllowed) || forceSdo)
                {
                    try
                    {
                        var sdo = this.outer.SdoRead(cvo.Index, cvo.SubIndex, cvo.Size);
                        intValue = BitConverter.ToUInt32(sdo.Data, 0);
                    }
                    catch (Exception e)
                    {
                        if (Joystick.log.IsInfoEnabled)
                        {
                            var msg = ExceptionFormatter.FormatDescription(
                                "Error reading Manufacturer Status value:",
                                e);
                            Joystick.log.Info(msg);
                        }

                        throw;
                    }
                }

                return intValue;
            }

            /// <summary>
            /// Matches on index and sub-index against all eight resolved status registers.
            /// </summary>
            public bool IsAxisStatusRegister(VarObject obj)
            {
                foreach (var axisStatusRegister in this.cvoAxisStatusRegister)
                {
                    if (axisStatusRegister.Index == obj.Index && axisStatusRegister.SubIndex == obj.SubIndex)
                    {
                        return true;
                    }
                }

                return false;
            }

            public bool IsManufacturerStatusRegister(VarObject obj)
            {
                return this.cvoManufacturerStatusRegister.Index == obj.Index &&
                       this.cvoManufacturerStatusRegister.SubIndex == obj.SubIndex;
            }

            public void ResetEStop()
            {
                var value = 0x4000;
                var valueAsBytes = BitConverter.GetBytes((ushort)value);
                this.outer.SetDeviceDictionaryValue(
                    this.cvoWriteJoystickEnableRegister,
                    valueAsBytes);
            }

            public void SetAlignViewIndicator(ViewAlign value)
            {
                // Align writes 0x8100 and View writes 0x0100; the two values differ only in bit
                // 15.
                int regValue = value == ViewAlign.Align ? 0x8100 : 0x0100;
                if (Joystick.log.IsDebugEnabled)
                {
                    Joystick.log.DebugFormat(
                        "Setting align/view register ({1:X}, {2:X}) to 0x{0:X}", 
                        regValue, 
                        this.cvoWriteJoystickEnableRegister.Index, 
                        this.cvoWriteJoystickEnableRegister.SubIndex);
                }

                var valueAsBytes = BitConverter.GetBytes((ushort)regValue);
                this.outer.SetDeviceDictionaryValue(this.cvoWriteJoystickEnableRegister, valueAsBytes);
            }

            /// <summary>
            /// Writes when forced or when the value differs from the cache. Halt is sent but not
            /// cached, so after HaltAxis the cache still holds the earlier profile: with Velocity
            /// cached, a later non-forced Velocity request writes nothing.
            /// </summary>
            public AxisMoveProfile SetAxisMoveProfile(int axisIndex, AxisMoveProfile value, bool force, AxisMoveProfile current)
            {
                if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
                {
                    throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
                }

                if (force || current != value)
                {
                    if (value != AxisMoveProfile.Halt)
                    {
                        current = value;
                    }

                    this.outer.SetDeviceDictionaryValue(
                        this.cvoAxisProfileRegister[axisIndex],
                        new[] { (byte)value });
                }

                return current;
            }

            public void SetAxisTarget(
                int axisIndex,
                int positionOrDistance)
            {
                if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
                {
                    throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
                }

                // The position or distance is sent as a 32-bit integer.
                this.outer.SetDeviceDictionaryValue(
                    this.cvoAxisMoveDestinationRegister[axisIndex],
                    BitConverter.GetBytes(positionOrDistance));
            }

            public void SetAxisVelocity(int axisIndex, int velocity)
            {
                if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
                {
                    throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
                }

                this.outer.SetDeviceDictionaryValue(this.cvoAxisMoveVelocityRegister[axisIndex], BitConverter.GetBytes(velocity));
            }

            /// <summary>
            /// Must run before any other JoystickIo call. The control register is found by name
            /// among all objects, and the last match wins. Each per-axis register is looked up by
            /// base index plus axis and validated for its data type, and also for write access
            /// where it is written.
            /// </summary>
            public void SetCommunicationVarObjects()
            {
                var ddl = this.outer.Dictionary.CommunicationVarObjects;

                this.cvoManufacturerStatusRegister = ddl.GetCommunicationObjectByIndex(PredefinedObjectIndex.ManufacturerStatusRegister, 0);
                foreach (CommunicationVarObject cvo in ddl)
                {
                    if (string.Compare(cvo.Name, Joystick.WriteJoystickEnableRegister, true) == 0)
                    {
                        this.cvoWriteJoystickEnableRegister = cvo;
                    }
                }

                for (var index = Joystick.MinAxisIndex; index <= Joystick.MaxAxisIndex; ++index)
                {
                    this.cvoAxisStatusRegister[index] = ddl.GetCommunicationObjectByIndex(
                        Joystick.AxisStatusIndex0.Index + index,
                        Joystick.AxisStatusIndex0.SubIndex);
                    CanNode.ValidateReadCommunicationVarObject(this.cvoAxisStatusRegister[index], Dio.Unsigned16, string.Format("AxisStatus{0}", index));

                    this.cvoAxisProfileRegister[index] = ddl.GetCommunicationObjectByIndex(
                        Joystick.AxisProfileIndex0.Index + index,
                        Joystick.AxisProfileIndex0.SubIndex);
                    CanNode.ValidateReadCommunicationVarObject(this.cvoAxisProfileRegister[index], Dio.Unsigned8, string.Format("AxisProfile{0}", index));
                    CanNode.ValidateWriteCommunicationVarObject(this.cvoAxisProfileRegister[index], Dio.Unsigned8, string.Format("AxisProfile{0}", index));

                    this.cvoAxisMoveDestinationRegister[index] =
                        ddl.GetCommunicationObjectByIndex(
                            Joystick.AxisMoveDestinationIndex0.Index + index,
                            Joystick.AxisMoveDestinationIndex0.SubIndex);
                    CanNode.ValidateReadCommunicationVarObject(this.cvoAxisMoveDestinationRegister[index], Dio.Integer32, string.Format("AxisMoveDestination{0}", index));
                    CanNode.ValidateWriteCommunicationVarObject(this.cvoAxisMoveDestinationRegister[index], Dio.Integer32, string.Format("AxisMoveDestination{0}", index));

                    this.cvoAxisMoveVelocityRegister[index] =
                        ddl.GetCommunicationObjectByIndex(
                            Joystick.AxisMoveVelocityIndex0.Index + index,
                            Joystick.AxisMoveVelocityIndex0.SubIndex);
                    CanNode.ValidateReadCommunicationVarObject(this.cvoAxisMoveVelocityRegister[index], Dio.Integer32, string.Format("AxisMoveVelocity{0}", index));
                    CanNode.ValidateWriteCommunicationVarObject(this.cvoAxisMoveVelocityRegister[index], Dio.Integer32, string.Format("AxisMoveVelocity{0}", index));
                }
            }

            public void SetJoystickEnabled(bool enable, AxisMoveProfile[] profiles, int availableAxes)
            {
                // Writes 0x80FF when enabling and 0x00FF when disabling; the two differ only in
                // bit 15.
                int regValue = enable ? 0x80FF : 0x00FF;
                if (Joystick.log.IsDebugEnabled)
                {
                    Joystick.log.DebugFormat(
                        "Setting joystick enabled register ({1:X}, {2:X}) to 0x{0:X}",
                        regValue,
                        this.cvoWriteJoystickEnableRegister.Index,
                        this.cvoWriteJoystickEnableRegister.SubIndex);
                }

                var valueAsBytes = BitConverter.GetBytes((ushort)regValue);
                this.outer.SetDeviceDictionaryValue(this.cvoWriteJoystickEnableRegister, valueAsBytes);

                if (!enable)
                {
                    return;
                }

                // Only the caller's array changes here: an enable marks each available axis as
                // Velocity, so availableAxes 0x05 updates axes 0 and 2.
                for (int axis = Joystick.MinAxisIndex, flag = 1; axis <= Joystick.MaxAxisIndex; ++axis, flag <<= 1)
                {
                    if ((availableAxes & flag) != 0)
                    {
                        profiles[axis] = AxisMoveProfile.Velocity;
                    }
                }
            }

            public AxisMoveProfile SetJoystickEnabled(int axisIndex, bool enable, AxisMoveProfile current)
            {
                if (axisIndex < Joystick.MinAxisIndex || axisIndex > Joystick.MaxAxisIndex)
                {
                    throw new ArgumentOutOfRangeException("axisIndex", string.Format("Must be in range [{0}, {1}]", Joystick.MinAxisIndex, Joystick.MaxAxisIndex));
                }

                // The value is the axis bit, plus bit 15 when enabling: enabling axis 3 writes
                // 0x8008, and disabling it writes 0x0008.
                int regValue = 1 << axisIndex;
                if (enable)
                {
                    regValue |= 0x8000;
                }

                // Skips the write entirely and returns the cached value unchanged.
                if (outer.IgnoreAxisJoystickEnables)
                {
                    if (Joystick.log.IsDebugEnabled)
                    {
                        Joystick.log.DebugFormat(
                            "Skipping set of joystick enabled register  ({1:X}, {2:X}) to 0x{0:X}",
                            regValue,
                            this.cvoWriteJoystickEnableRegister.Index,
                            this.cvoWriteJoystickEnableRegister.SubIndex);
                    }

                    return current;
                }

                if (Joystick.log.IsDebugEnabled)
                {
                    Joystick.log.DebugFormat(
                        "Setting joystick enabled register ({1:X}, {2:X}) to 0x{0:X}",
                        regValue,
                        this.cvoWriteJoystickEnableRegister.Index,
                        this.cvoWriteJoystickEnableRegister.SubIndex);
                }

                var valueAsBytes = BitConverter.GetBytes((ushort)regValue);
                this.outer.SetDeviceDictionaryValue(this.cvoWriteJoystickEnableRegister, valueAsBytes);

                // Velocity is cached only after an enable write; disabling keeps whatever was
                // cached before.
                if (enable)
                {
                    current = AxisMoveProfile.Velocity;
                }

                return current;
            }
        }
    }
}
